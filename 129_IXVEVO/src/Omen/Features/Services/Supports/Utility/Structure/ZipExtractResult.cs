/*
 * Lists the outcomes a zip extraction can report; zero, the enum's default value, means it has not
 * run.
 */
namespace IXVEVO.Omen.Features.Services.Supports.Utility.Structure
{
    public enum ZipExtractResult
    {
        NOT_RUN = 0,
        SUCCESS = 1,
        UNSAFE_FILE_PATH = 2,
        UNSUPPORT_TYPE = 3,
        INVALID_COMPRESS_RATIO = 4,
        INVALID_ARCHIVE_SIZE = 5,
        OTHER_EXCEPTION = 6,
    }
}
