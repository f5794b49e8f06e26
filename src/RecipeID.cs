/*
 * Serializable pair of crafting type and item code, both stored as plain integers.
 */
using System;

[Serializable]
public class RecipeID
{
    public int recipeType;
    public int recipeCode;

    public RecipeID(int recipeType, int recipeCode)
    {
        this.recipeType = recipeType;
        this.recipeCode = recipeCode;
    }
}
