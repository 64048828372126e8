using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

// ReSharper disable once CheckNamespace
namespace IXVEVO.Omen.DragonLightingModule.Models
{
    /// <summary>
    /// Converter's constant values.
    /// </summary>
    public class KbConverterConst
    {
        /// <summary>
        /// Slot numbers into the MultiBinding value array. The binding must supply its values in
        /// this order, and each converter casts a slot to its own type: int, bool, Visibility or
        /// Brush.
        /// </summary>
        public const int EditIndex = 0;
        public const int TemplateIndex = 1;

        /// <summary>
        /// BrushIndex shares slot 1 with TemplateIndex, so a converter reads slot 1 as either a
        /// brush or a template number, never both.
        /// </summary>
        public const int BrushIndex = 1;
        public const int CustomInstructionIndex = 2;
        /// <summary>
        /// Shares slot 2 with CustomInstructionIndex. Converters that use IsEnabledIndex read slot
        /// 2 as a bool or a Visibility, depending on the converter.
        /// </summary>
        public const int IsEnabledIndex = 2;
    }

    /// <summary>
    /// Show color picker based on operation mode and whether custom instruction set mode is enabled.
    /// </summary>
    public class ColorPickerVisCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Visible is the default, so a null value array shows the picker.
            Visibility retValue = Visibility.Visible;
            if (value != null)
            {
                // Templates 5 and 6 follow their own rule. Every other template hides the picker
                // only when the edit element at slot 0 is collapsed.
                if ((int)value[KbConverterConst.TemplateIndex] != 5 && (int)value[KbConverterConst.TemplateIndex] != 6)
                {
                    if ((Visibility)value[KbConverterConst.EditIndex] == Visibility.Collapsed)
                    {
                        retValue = Visibility.Collapsed;
                    }
                }
                else
                {
                    // IsEnabledIndex and CustomInstructionIndex are both 2, so slot 2 is read as a
                    // Visibility here. The picker hides only for template 6 with slot 2 visible.
                    // Template 5 always shows it.
                    if ((int)value[KbConverterConst.TemplateIndex] == 6
                        && (Visibility)value[KbConverterConst.IsEnabledIndex] == Visibility.Visible)
                    {
                        retValue = Visibility.Collapsed;
                    }
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Dynamic change key border visibility based on user's selection and current operation mode.
    /// </summary>
    public class KeyBorderSelectedCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // An `as` cast yields null if the resource is missing or is not a SolidColorBrush, and
            // the border then gets no brush.
            Brush retValue = Application.Current.Resources["Transparent"] as SolidColorBrush;

            if (value != null)
            {
                // WhiteColor only when the edit and enabled flags are both set and the template
                // index is not 6. Every other case, or a null value, is transparent.
                if ((bool)value[KbConverterConst.EditIndex] && (bool)value[KbConverterConst.IsEnabledIndex]
                    && (int)value[KbConverterConst.TemplateIndex] != 6)
                {
                    retValue = Application.Current.Resources["WhiteColor"] as SolidColorBrush;
                }
                else if ((int)value[KbConverterConst.TemplateIndex] != 6)
                {
                    retValue = Application.Current.Resources["Transparent"] as SolidColorBrush;
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Dynamic change key border background based on user's selection, current operation mode and background's value.
    /// </summary>
    public class NewBackgroundCon : IMultiValueConverter
    {
        private const string blackColor = "#ff000000";
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush retValue = Application.Current.Resources["Transparent"] as SolidColorBrush;

            // Unlike the other converters, this one indexes value without a null check, so a null
            // array throws here. A null edit or brush entry leaves the Transparent result.
            if (value[KbConverterConst.EditIndex] != null && value[KbConverterConst.BrushIndex] != null)
            {
                // Comparison is against the lowercase "#ff000000" string form of the brush, so
                // this only matches a brush whose ToString gives ARGB hex, such as a
                // SolidColorBrush. A black brush and any key in edit mode both get
                // GreyishBrownColor in place of the key's own brush.
                if ((((Brush)value[KbConverterConst.BrushIndex]).ToString().ToLower() == blackColor) || (bool)value[KbConverterConst.EditIndex])
                {
                    retValue = Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
                }
                else
                {
                    retValue = (Brush)value[KbConverterConst.BrushIndex];
                }

            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Dynamic change key border background based on user's selection and current operation mode.
    /// </summary>
    public class KeyBorderCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush retValue = Application.Current.Resources["Transparent"] as SolidColorBrush;

            if (value != null)
            {
                // Outside edit mode the key shows its own brush from slot 1. In edit mode it stays
                // transparent. The direct casts throw if slot 0 is not a bool or slot 1 is not a
                // Brush.
                if (!(((bool)value[KbConverterConst.EditIndex])))
                {
                    retValue = (Brush)value[KbConverterConst.BrushIndex];
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    ///<summary>
    /// Show foreground and background buttons
    ///</summary>
    public class ForeBackVisCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility retValue = Visibility.Visible;
            if (value != null)
            {
                // Hidden for templates 5, 6 and -1, or when the edit element is collapsed. Any one
                // of these is enough.
                if((int)value[KbConverterConst.TemplateIndex] == 5 ||
                    (int)value[KbConverterConst.TemplateIndex] == 6 ||
                    (Visibility)value[KbConverterConst.EditIndex] == Visibility.Collapsed ||
                    (int)value[KbConverterConst.TemplateIndex] == -1)
                {
                    retValue = Visibility.Collapsed;
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetType">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Show basic buttons based on operation mode.
    /// </summary>
    public class BasicBtnsVisCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility retValue = Visibility.Visible;
            if (value != null)
            {
                // Opposite of the edit items converter for templates other than 5 and 6: basic
                // buttons hide exactly when the edit element is collapsed. They are always shown
                // for templates 5 and 6.
                if ((Visibility)value[KbConverterConst.EditIndex] == Visibility.Collapsed &&
                    (int)value[KbConverterConst.TemplateIndex] != 5 &&
                    (int)value[KbConverterConst.TemplateIndex] != 6)
                {
                    retValue =  Visibility.Collapsed;
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetType">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Show edit mode items based on operation mode.
    /// </summary>
    public class EditModeItemsVisCon : IMultiValueConverter
    {
        /// <summary>Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="value">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Collapsed is the default here, unlike the other visibility converters, so a null
            // value array hides the edit items.
            Visibility retValue = Visibility.Collapsed;
            if (value != null)
            {
                // Edit items show when the edit element is not Visible, so both Collapsed and
                // Hidden count, and only for templates other than 5 and 6.
                if ((Visibility)value[KbConverterConst.EditIndex] != Visibility.Visible
                    && (int)value[KbConverterConst.TemplateIndex] != 6 &&
                    (int)value[KbConverterConst.TemplateIndex] != 5)
                {
                    retValue = Visibility.Visible;
                }
            }
            return retValue;
        }

        /// <summary>Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetType">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Maps a key name string to a relative PNG path under imegPath. Names with no matching case,
    /// and null, fall back to the "0.png" image, the same picture as "Key0".
    /// </summary>
    public class ImageSourceCon : IValueConverter
    {
        /// <summary>
        /// A relative path with backslashes. It resolves against whatever base the image binding
        /// uses, so moving the assets folder means changing this string.
        /// </summary>
        private const string imegPath = "..\\Assets\\KeyboardStatic\\NewKey\\";
        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Default image for null or unknown names, shared with "Key0".
            string retStr = $"{imegPath}0.png";
            if (value != null)
            {
                // A direct string cast throws InvalidCastException if the bound value is not a
                // string. Matching is case-sensitive.
                switch ((string)value)
                {
                    case "Key1":
                        retStr = $"{imegPath}1.png";
                        break;
                    case "Key2":
                        retStr = $"{imegPath}2.png";
                        break;
                    case "Key3":
                        retStr = $"{imegPath}3.png";
                        break;
                    case "Key4":
                        retStr = $"{imegPath}4.png";
                        break;
                    case "Key5":
                        retStr = $"{imegPath}5.png";
                        break;
                    case "Key6":
                        retStr = $"{imegPath}6.png";
                        break;
                    case "Key7":
                        retStr = $"{imegPath}7.png";
                        break;
                    case "Key8":
                        retStr = $"{imegPath}8.png";
                        break;
                    case "Key9":
                        retStr = $"{imegPath}9.png";
                        break;
                    case "Key0":
                        retStr = $"{imegPath}0.png";
                        break;
                    case "KeyEsc":
                        retStr = $"{imegPath}ESC.png";
                        break;
                    case "KeyIns":
                        retStr = $"{imegPath}INS.png";
                        break;
                    case "KeyDel":
                        retStr = $"{imegPath}DEL.png";
                        break;
                    case "KeyF1":
                        retStr = $"{imegPath}F1.png";
                        break;
                    case "KeyF2":
                        retStr = $"{imegPath}F2.png";
                        break;
                    case "KeyF3":
                        retStr = $"{imegPath}F3.png";
                        break;
                    case "KeyF4":
                        retStr = $"{imegPath}F4.png";
                        break;
                }
                // The second switch always runs after the first. Its cases never overlap the first
                // switch's names, so a name matched above keeps its result. A name added to both
                // switches would take the path from this one.
                switch ((string)value)
                {
                    case "KeyF5":
                        retStr = $"{imegPath}F5.png";
                        break;
                    case "KeyF6":
                        retStr = $"{imegPath}F6.png";
                        break;
                    case "KeyF7":
                        retStr = $"{imegPath}F7.png";
                        break;
                    case "KeyF8":
                        retStr = $"{imegPath}F8.png";
                        break;
                    case "KeyF9":
                        retStr = $"{imegPath}F9.png";
                        break;
                    case "KeyF10":
                        retStr = $"{imegPath}F10.png";
                        break;
                    // Case order does not matter here because labels are exact matches.
                    case "KeyF12":
                        retStr = $"{imegPath}F12.png";
                        break;
                    case "KeyF11":
                        retStr = $"{imegPath}F11.png";
                        break;
                    case "KeyP1":
                        retStr = $"{imegPath}P1.png";
                        break;
                    case "KeyP2":
                        retStr = $"{imegPath}P2.png";
                        break;
                    case "KeyP3":
                        retStr = $"{imegPath}P3.png";
                        break;
                    case "KeyP4":
                        retStr = $"{imegPath}P4.png";
                        break;
                    case "KeyP5":
                        retStr = $"{imegPath}P5.png";
                        break;
                    case "KeyP6":
                        retStr = $"{imegPath}P6.png";
                        break;
                    case "KeyTilde":
                        retStr = $"{imegPath}BACK-QUOTE.png";
                        break;
                    case "KeyHyphen":
                        retStr = $"{imegPath}DASH.png";
                        break;
                    case "KeyBack":
                        retStr = $"{imegPath}BACK.png";
                        break;
                    case "KeyEqual":
                        retStr = $"{imegPath}EQUAL.png";
                        break;
                    case "KeyTab":
                        retStr = $"{imegPath}TAB.png";
                        break;
                    case "KeyQ":
                        retStr = $"{imegPath}Q.png";
                        break;
                    case "KeyW":
                        retStr = $"{imegPath}W.png";
                        break;
                    case "KeyE":
                        retStr = $"{imegPath}E.png";
                        break;
                    case "KeyR":
                        retStr = $"{imegPath}R.png";
                        break;
                    case "KeyT":
                        retStr = $"{imegPath}T.png";
                        break;
                    case "KeyY":
                        retStr = $"{imegPath}Y.png";
                        break;
                    case "KeyU":
                        retStr = $"{imegPath}U.png";
                        break;
                    case "KeyI":
                        retStr = $"{imegPath}I.png";
                        break;
                    case "KeyO":
                        retStr = $"{imegPath}O.png";
                        break;
                    case "KeyP":
                        retStr = $"{imegPath}P.png";
                        break;
                    case "KeyBracketsL":
                        retStr = $"{imegPath}OPEN-BRACKET.png";
                        break;
                    case "KeyBracketsR":
                        retStr = $"{imegPath}CLOSED-BRACKET.png";
                        break;
                    case "KeyBackslash":
                        retStr = $"{imegPath}BACK-SLASH.png";
                        break;
                    case "KeyCaps":
                        retStr = $"{imegPath}CAPS.png";
                        break;
                    case "KeyA":
                        retStr = $"{imegPath}A.png";
                        break;
                    case "KeyS":
                        retStr = $"{imegPath}S.png";
                        break;
                    case "KeyD":
                        retStr = $"{imegPath}D.png";
                        break;
                    case "KeyF":
                        retStr = $"{imegPath}F.png";
                        break;
                    case "KeyG":
                        retStr = $"{imegPath}G.png";
                        break;
                    case "KeyH":
                        retStr = $"{imegPath}H.png";
                        break;
                    case "KeyJ":
                        retStr = $"{imegPath}J.png";
                        break;
                    case "KeyK":
                        retStr = $"{imegPath}K.png";
                        break;
                    case "KeyL":
                        retStr = $"{imegPath}L.png";
                        break;
                    case "KeyColon":
                        retStr = $"{imegPath}SEMICOLON.png";
                        break;
                    case "KeyQuote":
                        retStr = $"{imegPath}SINGLE-QUOTE.png";
                        break;
                    case "KeyEnter":
                        retStr = $"{imegPath}ENTER.png";
                        break;
                    case "KeyShiftL":
                        retStr = $"{imegPath}SHIFT_L.png";
                        break;
                    case "KeyZ":
                        retStr = $"{imegPath}Z.png";
                        break;
                    case "KeyX":
                        retStr = $"{imegPath}X.png";
                        break;
                    case "KeyC":
                        retStr = $"{imegPath}C.png";
                        break;
                    case "KeyV":
                        retStr = $"{imegPath}V.png";
                        break;
                    case "KeyB":
                        retStr = $"{imegPath}B.png";
                        break;
                    case "KeyN":
                        retStr = $"{imegPath}N.png";
                        break;
                    case "KeyM":
                        retStr = $"{imegPath}M.png";
                        break;
                    case "KeyComma":
                        retStr = $"{imegPath}COMMA.png";
                        break;
                    case "KeyDot":
                        retStr = $"{imegPath}PERIOD.png";
                        break;
                    case "KeySlash":
                        retStr = $"{imegPath}FORWARD-SLASH.png";
                        break;
                    case "KeyShiftR":
                        retStr = $"{imegPath}SHIFT_R.png";
                        break;
                    case "KeyCtrlL":
                        retStr = $"{imegPath}CTRL_L.png";
                        break;
                    case "KeyFN":
                        retStr = $"{imegPath}FN.png";
                        break;
                    case "KeyWin":
                        retStr = $"{imegPath}WINDOWS.png";
                        break;
                    case "KeyAltL":
                        retStr = $"{imegPath}ALT_L.png";
                        break;
                    case "KeySpace":
                        retStr = $"{imegPath}SPACE-BAR.png";
                        break;
                    case "KeyAltR":
                        retStr = $"{imegPath}ALT_R.png";
                        break;
                    case "KeyCtrlR":
                        retStr = $"{imegPath}CTRL_R.png";
                        break;
                    // Keys without a case here, such as Home, End or Right Fn, fall through to the
                    // default "0.png" image.
                    case "KeyOmen":
                        retStr = $"{imegPath}OMEN.png";
                        break;
                    case "KeyPrtSC":
                        retStr = $"{imegPath}END-PRT-SC.png";
                        break;
                    case "KeyPageUp":
                        retStr = $"{imegPath}PG-UP.png";
                        break;
                    case "KeyPageDn":
                        retStr = $"{imegPath}PG-DN.png";
                        break;
                    case "KeyNumLock":
                        // Numpad images use a "_pad" suffix so they do not collide with the
                        // main-row digit and symbol images of the same name.
                        retStr = $"{imegPath}NUMLOCK_pad.png";
                        break;
                    case "KeyPadSlash":
                        retStr = $"{imegPath}Forward_Slash_pad.png";
                        break;
                    case "KeyPadStar":
                        retStr = $"{imegPath}Star.png";
                        break;
                    case "KeyPadHyphen":
                        retStr = $"{imegPath}Dash_pad.png";
                        break;
                    case "KeyPad7":
                        retStr = $"{imegPath}7_pad.png";
                        break;
                    case "KeyPad8":
                        retStr = $"{imegPath}8_pad.png";
                        break;
                    case "KeyPad9":
                        retStr = $"{imegPath}9_pad.png";
                        break;
                    case "KeyPad4":
                        retStr = $"{imegPath}4_pad.png";
                        break;
                    case "KeyPad5":
                        retStr = $"{imegPath}5_pad.png";
                        break;
                    case "KeyPad6":
                        retStr = $"{imegPath}6_pad.png";
                        break;
                    case "KeyPad1":
                        retStr = $"{imegPath}1_pad.png";
                        break;
                    case "KeyPad2":
                        retStr = $"{imegPath}2_pad.png";
                        break;
                    case "KeyPad3":
                        retStr = $"{imegPath}3_pad.png";
                        break;
                    case "KeyPad0":
                        retStr = $"{imegPath}0_pad.png";
                        break;
                    case "KeyPadDot":
                        retStr = $"{imegPath}Period_pad.png";
                        break;
                    case "KeyPadPlus":
                        retStr = $"{imegPath}PLUS_pad.png";
                        break;
                    case "KeyPadEnter":
                        retStr = $"{imegPath}ENTER_pad.png";
                        break;
                    case "KeyArrUP":
                        retStr = $"{imegPath}UP-ARROW.png";
                        break;
                    case "KeyArrLeft":
                        retStr = $"{imegPath}LEFT-ARROW.png";
                        break;
                    case "KeyArrDown":
                        retStr = $"{imegPath}DOWN-ARROW.png";
                        break;
                    case "KeyArrRight":
                        retStr = $"{imegPath}RIGHT-ARROW.png";
                        break;
                }

            }
            // Returns a string path, not an ImageSource. The binding target must accept or convert
            // a string.
            return retStr;
        }

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="NotSupportedException"/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
