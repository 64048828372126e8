namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums
{
    public enum DisplayProductEnum
    {
        /// <summary>
        /// None is -1, so the default value 0 maps to Kimura rather than None. Check explicitly for
        /// None when no product is chosen.
        /// </summary>
        None = -1,
        Kimura = 0,
        Turbulence = 1,
        Jawa = 2,
        Ewok = 3,
        Cirrus = 4,
        Rath = 5,
        Hypno = 6,
        Redd = 7,
        Nook = 8,
        KKSlider = 9,
        Gulliver = 10,
        Isabelle = 11,
        Blathers = 12,
        Resetti = 13,
        Jynx = 14,
        Mew = 15,
        Raiden = 16,
        Spyro = 17,
        PaRappa = 18,
        Ratchet = 19,
        Clank = 20,
        Drake = 21,
        Crash = 22,
        Spike = 23,
        Sly = 24,
        MegaDrive = 25,
        Sackboy = 26
    }
}
