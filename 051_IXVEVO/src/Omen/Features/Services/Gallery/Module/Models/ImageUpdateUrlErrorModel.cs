/*
 * Carries four settable strings (message, code, id and image upload URL) with no logic, defaults
 * or validation.
 */
namespace IXVEVO.Omen.Features.Services.Gallery.Module.Models
{
    internal class ImageUpdateUrlErrorModel
    {
        public string Message { get; set; }
        public string Code { get; set; }
        public string Id { get; set; }
        public string ImageUploadUrl { get; set; }
    }
}
