/*
 * Holds a config file read that worked: the path template, the file's contents and the concrete
 * path matched, which the mediator saves on the app.
 */
namespace IXVEVO.Omen.Features.Services.Games.Background
{
    public class AppConfigFileReadSuccess
    {
        public AppConfigFileReadSuccess(string pathTemplate, string contents, string matchedPath)
        {
            PathTemplate = pathTemplate;
            Contents = contents;
            MatchedPath = matchedPath;
        }

        public string PathTemplate { get; }
        public string Contents { get; }
        public string MatchedPath { get; }
    }
}
