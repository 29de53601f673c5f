// Stand-in for AQUAS water's reflection component (plug-in not present): holds only its enabled state.
public class AQUAS_Reflection : UnityEngine.MonoBehaviour { }
