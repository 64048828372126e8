namespace IXVEVO.Omen.AccessoryKeyboardMacrosModule.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.Omen.AccessoryKeyboardMacrosModule.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string Text_ALL
        {
            get
            {
                return ResourceManager.GetString("Text_ALL", resourceCulture);
            }
        }

        public static string Text_Assign
        {
            get
            {
                return ResourceManager.GetString("Text_Assign", resourceCulture);
            }
        }

        public static string Text_CanAssignThreeButtonPerMacro
        {
            get
            {
                return ResourceManager.GetString("Text_CanAssignThreeButtonPerMacro", resourceCulture);
            }
        }

        public static string Text_ClickToEdit
        {
            get
            {
                return ResourceManager.GetString("Text_ClickToEdit", resourceCulture);
            }
        }

        public static string Text_Create_New
        {
            get
            {
                return ResourceManager.GetString("Text_Create_New", resourceCulture);
            }
        }

        public static string Text_Default
        {
            get
            {
                return ResourceManager.GetString("Text_Default", resourceCulture);
            }
        }

        public static string Text_Edit
        {
            get
            {
                return ResourceManager.GetString("Text_Edit", resourceCulture);
            }
        }

        public static string Text_GotIt
        {
            get
            {
                return ResourceManager.GetString("Text_GotIt", resourceCulture);
            }
        }

        public static string Text_KEYBOARD
        {
            get
            {
                return ResourceManager.GetString("Text_KEYBOARD", resourceCulture);
            }
        }

        public static string Text_Macros
        {
            get
            {
                return ResourceManager.GetString("Text_Macros", resourceCulture);
            }
        }

        public static string Text_Mouse
        {
            get
            {
                return ResourceManager.GetString("Text_Mouse", resourceCulture);
            }
        }

        public static string Text_New
        {
            get
            {
                return ResourceManager.GetString("Text_New", resourceCulture);
            }
        }

        public static string Text_P1
        {
            get
            {
                return ResourceManager.GetString("Text_P1", resourceCulture);
            }
        }

        public static string Text_P2
        {
            get
            {
                return ResourceManager.GetString("Text_P2", resourceCulture);
            }
        }

        public static string Text_P3
        {
            get
            {
                return ResourceManager.GetString("Text_P3", resourceCulture);
            }
        }

        public static string Text_P4
        {
            get
            {
                return ResourceManager.GetString("Text_P4", resourceCulture);
            }
        }

        public static string Text_P5
        {
            get
            {
                return ResourceManager.GetString("Text_P5", resourceCulture);
            }
        }

        public static string Text_Restore_Defaults
        {
            get
            {
                return ResourceManager.GetString("Text_Restore_Defaults", resourceCulture);
            }
        }

        public static string Text_Tutorial
        {
            get
            {
                return ResourceManager.GetString("Text_Tutorial", resourceCulture);
            }
        }

        public static string Text_Tutorilal_YouCanReplayTutorial
        {
            get
            {
                return ResourceManager.GetString("Text_Tutorilal_YouCanReplayTutorial", resourceCulture);
            }
        }

        public static string Text_Unassigned
        {
            get
            {
                return ResourceManager.GetString("Text_Unassigned", resourceCulture);
            }
        }

        public static string Text_YouHaveNotCreatedAnyMacro
        {
            get
            {
                return ResourceManager.GetString("Text_YouHaveNotCreatedAnyMacro", resourceCulture);
            }
        }
    }
}
