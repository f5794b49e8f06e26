/*
 * Generic key/value holder with a parameterless constructor, for serialization.
 */
using System;

[System.Serializable] 
public class SerilizableKeyValuePair<K, V>
{
	public SerilizableKeyValuePair(){} 
	public K Key {get; set;}
	public V Value {get; set;}
}
