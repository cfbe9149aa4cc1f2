/*
 * A plain data holder for one camera picture: name, camera id, creation date as text, and size.
 */
namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView
{
    public class PictureInfo
    {
        public string Name { get; set; }
        public string CamId { get; set; }
        public string CreationDate { get; set; }
        public float Size { get; set; }
    }
}
