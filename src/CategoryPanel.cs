/*
 * Holds the category number, icon and name that the recipe list fills in on creation.
 */
using System;
using UnityEngine;


public class CategoryPanel : MonoBehaviour
{
    [HideInInspector]
    public int category;
    [HideInInspector]
    public Sprite icon;
    [HideInInspector]
    public String categoryName;
}
