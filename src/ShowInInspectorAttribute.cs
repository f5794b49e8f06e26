/*
 * A marker attribute for fields and properties, used at most once per member and inherited; it
 * carries no data.
 */
using System;

[AttributeUsage((AttributeTargets.Field | AttributeTargets.Property),
  AllowMultiple = false, Inherited = true)]
public class ShowInInspectorAttribute : Attribute
{

}
