using UnityEngine;

namespace SymeFen
{
    /// <summary>
    /// Base of the ad components: the data object holds the ad unit id that RequestAdd loads.
    /// </summary>
    public abstract class AdMobBase : MonoBehaviour
    {
        public AdMbobDataSO adMobData;
        protected string AdMobDataID;

        public abstract void RequestAdd();
        public abstract void ShowAdd();
    }

}
