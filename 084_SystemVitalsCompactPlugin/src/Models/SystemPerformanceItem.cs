/*
 * Holds formatted readings as strings; GetSystemPerformance fills only ram_Percentage, with values
 * such as "37.5%" or "--".
 */
namespace SystemVitalsCompactPlugin.Models
{
    public class SystemPerformanceItem
    {
        public string ram_Percentage;
        public string fps_Percentage;
        public string net_Download;
        public string net_Upload;
    }
}
