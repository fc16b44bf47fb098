// Stand-in for the GPN cross promotion plug-in: prints what it is asked.
using System;
using UnityEngine;

namespace GPN
{
    public class CrossPromotionPluginAdmob : MonoBehaviour
    {
        public void Init()
        {
            Console.WriteLine("[CrossPromotion] initialized");
        }
    }
}
