// Stand-in for Unity's engine assembly (UnityEngine.dll), which no package registry serves.
// It holds only the two field attributes that this library uses. In Unity they mark fields for
// the engine's serializer and hide them from the inspector; outside Unity they only mark.
namespace UnityEngine
{
    /// <summary>Marks a non-public field for Unity's serializer.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }

    /// <summary>Hides a serialized field from Unity's inspector.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute { }
}
