public enum DefenseRollType
{
    Defense,
    DefenseRecipe,
}
