using Prism.Mvvm;

namespace IXVEVO.Omen.Features.Services.Gallery.Module.ViewModels.Upload
{
    /// <summary>
    /// One selectable tag of an upload: the shown (localized) name and the English name sent to the service.
    /// </summary>
    public class TagButton : BindableBase
    {
        private string _tagButtonContent;
        private bool _isSelected;
        private string _tagName;
        private string _englishTagName;

        public string TagButtonContent
        {
            get => _tagButtonContent;
            set => SetProperty(ref _tagButtonContent, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public string TagName
        {
            get => _tagName;
            set => SetProperty(ref _tagName, value);
        }

        public string EnglishTagName
        {
            get => _englishTagName;
            set => SetProperty(ref _englishTagName, value);
        }
    }
}
