// Stand-in for UnityEngine (not the engine): placeholder until the engine stand-in lands.
namespace UnityEngine
{
    public class Object
    {
    }
}
