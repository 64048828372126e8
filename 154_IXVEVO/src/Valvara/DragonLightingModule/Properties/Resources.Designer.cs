namespace IXVEVO.Omen.DragonLightingModule.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.DragonLightingModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Text_1 {
            get {
                return ResourceManager.GetString("Text_1", resourceCulture);
            }
        }
        
        internal static string Text_2 {
            get {
                return ResourceManager.GetString("Text_2", resourceCulture);
            }
        }
        
        internal static string Text_3 {
            get {
                return ResourceManager.GetString("Text_3", resourceCulture);
            }
        }
        
        internal static string Text_4 {
            get {
                return ResourceManager.GetString("Text_4", resourceCulture);
            }
        }
        
        internal static string Text_5 {
            get {
                return ResourceManager.GetString("Text_5", resourceCulture);
            }
        }
        
        internal static string Text_6 {
            get {
                return ResourceManager.GetString("Text_6", resourceCulture);
            }
        }
        
        internal static string Text_7 {
            get {
                return ResourceManager.GetString("Text_7", resourceCulture);
            }
        }
        
        internal static string Text_8 {
            get {
                return ResourceManager.GetString("Text_8", resourceCulture);
            }
        }
        
        internal static string Text_Advanced {
            get {
                return ResourceManager.GetString("Text_Advanced", resourceCulture);
            }
        }
        
        internal static string Text_Allkey {
            get {
                return ResourceManager.GetString("Text_Allkey", resourceCulture);
            }
        }
        
        internal static string Text_Animation {
            get {
                return ResourceManager.GetString("Text_Animation", resourceCulture);
            }
        }
        
        internal static string Text_AniTXT {
            get {
                return ResourceManager.GetString("Text_AniTXT", resourceCulture);
            }
        }
        
        internal static string Text_Apply {
            get {
                return ResourceManager.GetString("Text_Apply", resourceCulture);
            }
        }
        
        internal static string Text_ApplyAll {
            get {
                return ResourceManager.GetString("Text_ApplyAll", resourceCulture);
            }
        }
        
        internal static string Text_Audio {
            get {
                return ResourceManager.GetString("Text_Audio", resourceCulture);
            }
        }
        
        internal static string Text_BACKGROUND {
            get {
                return ResourceManager.GetString("Text_BACKGROUND", resourceCulture);
            }
        }
        
        internal static string Text_Basic {
            get {
                return ResourceManager.GetString("Text_Basic", resourceCulture);
            }
        }
        
        internal static string Text_Bass {
            get {
                return ResourceManager.GetString("Text_Bass", resourceCulture);
            }
        }
        
        internal static string Text_BeginTXT {
            get {
                return ResourceManager.GetString("Text_BeginTXT", resourceCulture);
            }
        }
        
        internal static string Text_Breathing {
            get {
                return ResourceManager.GetString("Text_Breathing", resourceCulture);
            }
        }
        
        internal static string Text_Bright {
            get {
                return ResourceManager.GetString("Text_Bright", resourceCulture);
            }
        }
        
        internal static string Text_Brightness {
            get {
                return ResourceManager.GetString("Text_Brightness", resourceCulture);
            }
        }
        
        internal static string Text_Color {
            get {
                return ResourceManager.GetString("Text_Color", resourceCulture);
            }
        }
        
        internal static string Text_ColorCycle {
            get {
                return ResourceManager.GetString("Text_ColorCycle", resourceCulture);
            }
        }
        
        internal static string Text_ColorLoop {
            get {
                return ResourceManager.GetString("Text_ColorLoop", resourceCulture);
            }
        }
        
        internal static string Text_Combo {
            get {
                return ResourceManager.GetString("Text_Combo", resourceCulture);
            }
        }
        
        internal static string Text_Custom {
            get {
                return ResourceManager.GetString("Text_Custom", resourceCulture);
            }
        }
        
        internal static string Text_Dim {
            get {
                return ResourceManager.GetString("Text_Dim", resourceCulture);
            }
        }
        
        internal static string Text_Direction {
            get {
                return ResourceManager.GetString("Text_Direction", resourceCulture);
            }
        }
        
        internal static string Text_Discard {
            get {
                return ResourceManager.GetString("Text_Discard", resourceCulture);
            }
        }
        
        internal static string Text_Duration {
            get {
                return ResourceManager.GetString("Text_Duration", resourceCulture);
            }
        }
        
        internal static string Text_Edit {
            get {
                return ResourceManager.GetString("Text_Edit", resourceCulture);
            }
        }
        
        internal static string Text_Effect {
            get {
                return ResourceManager.GetString("Text_Effect", resourceCulture);
            }
        }
        
        internal static string Text_Exterior {
            get {
                return ResourceManager.GetString("Text_Exterior", resourceCulture);
            }
        }
        
        internal static string Text_Fast {
            get {
                return ResourceManager.GetString("Text_Fast", resourceCulture);
            }
        }
        
        internal static string Text_FOREGROUND {
            get {
                return ResourceManager.GetString("Text_FOREGROUND", resourceCulture);
            }
        }
        
        internal static string Text_FPS {
            get {
                return ResourceManager.GetString("Text_FPS", resourceCulture);
            }
        }
        
        internal static string Text_Galaxy {
            get {
                return ResourceManager.GetString("Text_Galaxy", resourceCulture);
            }
        }
        
        internal static string Text_Ghosting {
            get {
                return ResourceManager.GetString("Text_Ghosting", resourceCulture);
            }
        }
        
        internal static string Text_Hue {
            get {
                return ResourceManager.GetString("Text_Hue", resourceCulture);
            }
        }
        
        internal static string Text_Jungle {
            get {
                return ResourceManager.GetString("Text_Jungle", resourceCulture);
            }
        }
        
        internal static string Text_Key1 {
            get {
                return ResourceManager.GetString("Text_Key1", resourceCulture);
            }
        }
        
        internal static string Text_Key2 {
            get {
                return ResourceManager.GetString("Text_Key2", resourceCulture);
            }
        }
        
        internal static string Text_Key3 {
            get {
                return ResourceManager.GetString("Text_Key3", resourceCulture);
            }
        }
        
        internal static string Text_Key4 {
            get {
                return ResourceManager.GetString("Text_Key4", resourceCulture);
            }
        }
        
        internal static string Text_Key5 {
            get {
                return ResourceManager.GetString("Text_Key5", resourceCulture);
            }
        }
        
        internal static string Text_Key6 {
            get {
                return ResourceManager.GetString("Text_Key6", resourceCulture);
            }
        }
        
        internal static string Text_Key7 {
            get {
                return ResourceManager.GetString("Text_Key7", resourceCulture);
            }
        }
        
        internal static string Text_Key8 {
            get {
                return ResourceManager.GetString("Text_Key8", resourceCulture);
            }
        }
        
        internal static string Text_Key9 {
            get {
                return ResourceManager.GetString("Text_Key9", resourceCulture);
            }
        }
        
        internal static string Text_Keyboard {
            get {
                return ResourceManager.GetString("Text_Keyboard", resourceCulture);
            }
        }
        
        internal static string Text_Large {
            get {
                return ResourceManager.GetString("Text_Large", resourceCulture);
            }
        }
        
        internal static string Text_lblMSK {
            get {
                return ResourceManager.GetString("Text_lblMSK", resourceCulture);
            }
        }
        
        internal static string Text_Lighting {
            get {
                return ResourceManager.GetString("Text_Lighting", resourceCulture);
            }
        }
        
        internal static string Text_Long {
            get {
                return ResourceManager.GetString("Text_Long", resourceCulture);
            }
        }
        
        internal static string Text_Medium {
            get {
                return ResourceManager.GetString("Text_Medium", resourceCulture);
            }
        }
        
        internal static string Text_MMORPG {
            get {
                return ResourceManager.GetString("Text_MMORPG", resourceCulture);
            }
        }
        
        internal static string Text_MOBA {
            get {
                return ResourceManager.GetString("Text_MOBA", resourceCulture);
            }
        }
        
        internal static string Text_Mode {
            get {
                return ResourceManager.GetString("Text_Mode", resourceCulture);
            }
        }
        
        internal static string Text_NewEdit {
            get {
                return ResourceManager.GetString("Text_NewEdit", resourceCulture);
            }
        }
        
        internal static string Text_NoticeTXT {
            get {
                return ResourceManager.GetString("Text_NoticeTXT", resourceCulture);
            }
        }
        
        internal static string Text_Ocean {
            get {
                return ResourceManager.GetString("Text_Ocean", resourceCulture);
            }
        }
        
        internal static string Text_Off {
            get {
                return ResourceManager.GetString("Text_Off", resourceCulture);
            }
        }
        
        internal static string Text_OffDesc {
            get {
                return ResourceManager.GetString("Text_OffDesc", resourceCulture);
            }
        }
        
        internal static string Text_OMENX {
            get {
                return ResourceManager.GetString("Text_OMENX", resourceCulture);
            }
        }
        
        internal static string Text_P1P6 {
            get {
                return ResourceManager.GetString("Text_P1P6", resourceCulture);
            }
        }
        
        internal static string Text_Phase {
            get {
                return ResourceManager.GetString("Text_Phase", resourceCulture);
            }
        }
        
        internal static string Text_Preview {
            get {
                return ResourceManager.GetString("Text_Preview", resourceCulture);
            }
        }
        
        internal static string Text_Raindrop {
            get {
                return ResourceManager.GetString("Text_Raindrop", resourceCulture);
            }
        }
        
        internal static string Text_Restore {
            get {
                return ResourceManager.GetString("Text_Restore", resourceCulture);
            }
        }
        
        internal static string Text_Ripple {
            get {
                return ResourceManager.GetString("Text_Ripple", resourceCulture);
            }
        }
        
        internal static string Text_RippleTXT {
            get {
                return ResourceManager.GetString("Text_RippleTXT", resourceCulture);
            }
        }
        
        internal static string Text_Save {
            get {
                return ResourceManager.GetString("Text_Save", resourceCulture);
            }
        }
        
        internal static string Text_Scheme {
            get {
                return ResourceManager.GetString("Text_Scheme", resourceCulture);
            }
        }
        
        internal static string Text_Select {
            get {
                return ResourceManager.GetString("Text_Select", resourceCulture);
            }
        }
        
        internal static string Text_SelectAKeyAbove {
            get {
                return ResourceManager.GetString("Text_SelectAKeyAbove", resourceCulture);
            }
        }
        
        internal static string Text_SelectZone {
            get {
                return ResourceManager.GetString("Text_SelectZone", resourceCulture);
            }
        }
        
        internal static string Text_Short {
            get {
                return ResourceManager.GetString("Text_Short", resourceCulture);
            }
        }
        
        internal static string Text_Slow {
            get {
                return ResourceManager.GetString("Text_Slow", resourceCulture);
            }
        }
        
        internal static string Text_Small {
            get {
                return ResourceManager.GetString("Text_Small", resourceCulture);
            }
        }
        
        internal static string Text_Speed {
            get {
                return ResourceManager.GetString("Text_Speed", resourceCulture);
            }
        }
        
        internal static string Text_Starlight {
            get {
                return ResourceManager.GetString("Text_Starlight", resourceCulture);
            }
        }
        
        internal static string Text_Static {
            get {
                return ResourceManager.GetString("Text_Static", resourceCulture);
            }
        }
        
        internal static string Text_StaticColor {
            get {
                return ResourceManager.GetString("Text_StaticColor", resourceCulture);
            }
        }
        
        internal static string Text_StaTXT {
            get {
                return ResourceManager.GetString("Text_StaTXT", resourceCulture);
            }
        }
        
        internal static string Text_Template {
            get {
                return ResourceManager.GetString("Text_Template", resourceCulture);
            }
        }
        
        internal static string Text_Theme {
            get {
                return ResourceManager.GetString("Text_Theme", resourceCulture);
            }
        }
        
        internal static string Text_Treble {
            get {
                return ResourceManager.GetString("Text_Treble", resourceCulture);
            }
        }
        
        internal static string Text_Volcano {
            get {
                return ResourceManager.GetString("Text_Volcano", resourceCulture);
            }
        }
        
        internal static string Text_WASD {
            get {
                return ResourceManager.GetString("Text_WASD", resourceCulture);
            }
        }
        
        internal static string Text_Wave {
            get {
                return ResourceManager.GetString("Text_Wave", resourceCulture);
            }
        }
    }
}
