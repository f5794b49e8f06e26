/*
 * Declares the command serializer type, which has no members of its own.
 */
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

public class BCommandSerializer
{
}
