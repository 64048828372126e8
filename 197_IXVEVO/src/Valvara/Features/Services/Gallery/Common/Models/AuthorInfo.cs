/*
 * Holds one author string, given to the constructor and writable afterwards.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Common.Models
{
    public class AuthorInfo
    {
        public string Author { get; set; }
        public AuthorInfo(string author)
        {
            Author = author;
        }
    }

}
