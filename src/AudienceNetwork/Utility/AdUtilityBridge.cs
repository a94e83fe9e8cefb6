/*
 * Returns fixed sizes: the width and height values are half the device values, and convert returns
 * 2 whatever size it is given. prepare does nothing, and every member is virtual so a subclass can
 * override it.
 */
using UnityEngine;

namespace AudienceNetwork.Utility
{
    internal class AdUtilityBridge : IAdUtilityBridge
    {
        internal AdUtilityBridge() {}

        public virtual double deviceWidth()
        {
            return 2208;
        }

        public virtual double deviceHeight()
        {
            return 1242;
        }

        public virtual double width()
        {
            return 1104;
        }

        public virtual double height()
        {
            return 621;
        }

        public virtual double convert(double deviceSize)
        {
            return 2;
        }

        public virtual void prepare()
        {
        }
    }
}
