/*
 * Reports whether the Animator's controller has a parameter matching both the given name and type,
 * and returns false when none does.
 */
using UnityEngine;

public static class AnimatorUtil
{
    public static bool HasParameterOfType(Animator animator, string name, AnimatorControllerParameterType type)
    {
        var parameters = animator.parameters;

        foreach (var currParam in parameters)
        {
            if (currParam.type == type && currParam.name == name)
            {
                return true;
            }
        }

        return false;
    }
}
