/*
 * Subclasses InputField without adding members, giving it a separate component type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmitInputField : InputField
{

}
