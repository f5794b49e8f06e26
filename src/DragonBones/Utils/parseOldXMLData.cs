/*
 * Declares an empty class, parseOldXMLData, with no members in the DragonBones.Utils namespace.
 */
namespace DragonBones.Utils
{
    
    public class parseOldXMLData
    {

    }
}
