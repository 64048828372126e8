/*
 * A menu item for a DPI slider with extra properties for display. It calls its
 * SliderValueChangeHandle delegate, passing itself, every time MenuData is set.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System.Windows;
using System.Windows.Media;

namespace IXVEVO.Omen.Core.UI.Common.ViewModels
{
    public class DPISettingSliderMenuItem : MenuItem
    {
        public delegate void SliderValueChangeEvent(DPISettingSliderMenuItem value);
        /// <summary>
        /// Public delegate field. Whoever assigns it receives this item after each MenuData
        /// assignment.
        /// </summary>
        public SliderValueChangeEvent SliderValueChangeHandle;

        private object _menuTag;
        public object MenuTag
        {
            get => _menuTag;
            set => SetProperty(ref _menuTag, value);
        }

        private SolidColorBrush _MenuBorderBrush;
        public SolidColorBrush MenuBorderBrush
        {
            get => _MenuBorderBrush;
            set => SetProperty(ref _MenuBorderBrush, value);
        }

        private SolidColorBrush _MenuBorderBrush2;
        public SolidColorBrush MenuBorderBrush2
        {
            get => _MenuBorderBrush2;
            set => SetProperty(ref _MenuBorderBrush2, value);
        }

        private string _menuData;
        public override string MenuData
        {
            get => _menuData;
            // The handler runs after every assignment, even when the value is unchanged and
            // SetProperty raises no notification.
            set
            {
                SetProperty(ref _menuData, value);
                if (SliderValueChangeHandle != null)
                {
                    SliderValueChangeHandle(this);
                }
            }
        }

        private bool _isShowSliderInfo;
        public bool IsShowSliderInfo
        {
            get => _isShowSliderInfo;
            set => SetProperty(ref _isShowSliderInfo, value);
        }

        private DataTemplate _sliderdatatemplate;
        public DataTemplate Sliderdatatemplate
        {
            get => _sliderdatatemplate;
            set => SetProperty(ref _sliderdatatemplate, value);
        }



    }
}
