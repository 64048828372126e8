namespace IXVEVO.Omen.Core.UI.Common.Models
{
    /// <summary>
    /// This Class defines the items of an on/off control
    /// </summary>
    public class CommonONOFFContorlModel
    {
        /// <summary>
        /// CommonMenuItem model
        /// </summary>
        public IMenuItem LeftButton { get; set; }

        /// <summary>
        /// CommonMenuItem model
        /// </summary>
        public IMenuItem MiddleSlider { get; set; }

        /// <summary>
        /// CommonMenuItem model
        /// </summary>
        public IMenuItem RightButton { get; set; }
    }
}
