// Stand-in for UnityEngine.Assertions. The game only imports the namespace (GiftShineAnimControl.cs),
// so the class is empty: it exists so that the namespace does.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
