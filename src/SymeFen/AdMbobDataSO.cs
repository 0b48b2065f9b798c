using UnityEngine;

namespace SymeFen
{
    /// <summary>
    /// Holds one ad id: an app id or an ad unit id.
    /// </summary>
    public class AdMbobDataSO : ScriptableObject
    {
        public string androidID;
    }

}
