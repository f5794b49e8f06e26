/// <summary>
/// Values of LootRecipe.recipeType: 0 a weapon recipe, 1 an armour set recipe, 2 a defence (machine) recipe.
/// </summary>
public static class LootRecipeType
{
    public const int WEAPON = 0;
    public const int ARMOR_SET = 1;
    public const int MACHINE = 2;
}
