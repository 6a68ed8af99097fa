namespace NetSoul.Forms.Configuration
{
	using System.Resources;
	using Selrotia.NetSoul.UI;


    /// <summary>
    /// Summary description for MiscOptions.
    /// </summary>
    public class MiscOptions : CustomTypeProperty
    {
        /// <summary>
        /// Declares no options of its own; only the resource manager is passed to the base.
        /// </summary>
        public MiscOptions(ResourceManager mgr) : base(mgr) {}
    }
}
