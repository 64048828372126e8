/*
 * Error kinds when a path template matches no file or several files, when the file is empty, or
 * when it cannot be read or saved.
 */
namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public enum AppConfigFileError
    {
        NoFilesMatchPathTemplate = 0,
        MultipleFilesMatchPathTemplate = 1,
        FileReadError = 2,
        FileSaveError = 3,
        FileEmpty = 4
    }
}
