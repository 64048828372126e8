/*
 * Holds shared string constants: a common tag, development and production download addresses for
 * the zipped video table, and its temporary and local file names.
 */
namespace IXVEVO.Omen.Features.Services.Supports.Utility
{
    public static class VideoTagConsts
    {
        public const string str_valvara_common = "common";
        public const string config_url_DEV = "https://videoconfig.example/_TST/VideoConfig/platform_video_table.zip";
        public const string config_url_PROD = "https://videoconfig.example/VideoCfg/platform_video_table.zip";
        public const string config_temp_name = "platform_video_table";
        public const string config_local_name = "platform_video_table_local";
    }
}
