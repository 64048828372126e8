namespace OmenFeedback.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OmenFeedback.Properties.Resources", typeof(Resources).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Attach_Logs_Message {
            get {
                return ResourceManager.GetString("Attach_Logs_Message", resourceCulture);
            }
        }
        
        public static string Attach_Logs_No {
            get {
                return ResourceManager.GetString("Attach_Logs_No", resourceCulture);
            }
        }
        
        public static string Attach_Logs_Yes {
            get {
                return ResourceManager.GetString("Attach_Logs_Yes", resourceCulture);
            }
        }
        
        public static string AttachFiles {
            get {
                return ResourceManager.GetString("AttachFiles", resourceCulture);
            }
        }
        
        public static string AttachLogs {
            get {
                return ResourceManager.GetString("AttachLogs", resourceCulture);
            }
        }
        
        public static string Attachment_Error {
            get {
                return ResourceManager.GetString("Attachment_Error", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Close_UC {
            get {
                return ResourceManager.GetString("Close_UC", resourceCulture);
            }
        }
        
        public static string Error_Comment {
            get {
                return ResourceManager.GetString("Error_Comment", resourceCulture);
            }
        }
        
        public static string Error_Email {
            get {
                return ResourceManager.GetString("Error_Email", resourceCulture);
            }
        }
        
        public static string Error_Internet {
            get {
                return ResourceManager.GetString("Error_Internet", resourceCulture);
            }
        }
        
        public static string Error_Name {
            get {
                return ResourceManager.GetString("Error_Name", resourceCulture);
            }
        }
        
        public static string Error_Type {
            get {
                return ResourceManager.GetString("Error_Type", resourceCulture);
            }
        }
        
        public static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }
        
        public static string Feedback_Description {
            get {
                return ResourceManager.GetString("Feedback_Description", resourceCulture);
            }
        }
        
        public static string Feedback_Title {
            get {
                return ResourceManager.GetString("Feedback_Title", resourceCulture);
            }
        }
        
        public static string Feedback_Title_Narrator {
            get {
                return ResourceManager.GetString("Feedback_Title_Narrator", resourceCulture);
            }
        }
        
        public static string Feedback_Title_Oasis {
            get {
                return ResourceManager.GetString("Feedback_Title_Oasis", resourceCulture);
            }
        }
        
        public static string Finish_Error {
            get {
                return ResourceManager.GetString("Finish_Error", resourceCulture);
            }
        }
        
        public static string GamerHandle {
            get {
                return ResourceManager.GetString("GamerHandle", resourceCulture);
            }
        }
        
        public static string Header_Comment {
            get {
                return ResourceManager.GetString("Header_Comment", resourceCulture);
            }
        }
        
        public static string Header_Email {
            get {
                return ResourceManager.GetString("Header_Email", resourceCulture);
            }
        }
        
        public static string Header_FeedbackType {
            get {
                return ResourceManager.GetString("Header_FeedbackType", resourceCulture);
            }
        }
        
        public static string Header_Name {
            get {
                return ResourceManager.GetString("Header_Name", resourceCulture);
            }
        }
        
        public static string Info_Header {
            get {
                return ResourceManager.GetString("Info_Header", resourceCulture);
            }
        }
        
        public static string Issue {
            get {
                return ResourceManager.GetString("Issue", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string Please_Wait {
            get {
                return ResourceManager.GetString("Please_Wait", resourceCulture);
            }
        }
        
        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        public static string Send {
            get {
                return ResourceManager.GetString("Send", resourceCulture);
            }
        }
        
        public static string Status_Error {
            get {
                return ResourceManager.GetString("Status_Error", resourceCulture);
            }
        }
        
        public static string Status_Logs {
            get {
                return ResourceManager.GetString("Status_Logs", resourceCulture);
            }
        }
        
        public static string Status_Logs_SecondLine {
            get {
                return ResourceManager.GetString("Status_Logs_SecondLine", resourceCulture);
            }
        }
        
        public static string Status_ReportSubmitted {
            get {
                return ResourceManager.GetString("Status_ReportSubmitted", resourceCulture);
            }
        }
        
        public static string Status_Success {
            get {
                return ResourceManager.GetString("Status_Success", resourceCulture);
            }
        }
        
        public static string Status_Uploading {
            get {
                return ResourceManager.GetString("Status_Uploading", resourceCulture);
            }
        }
        
        public static string ThankYou {
            get {
                return ResourceManager.GetString("ThankYou", resourceCulture);
            }
        }
        
        public static string ThankYou_Oasis {
            get {
                return ResourceManager.GetString("ThankYou_Oasis", resourceCulture);
            }
        }
        
        public static string Watermark_Comment {
            get {
                return ResourceManager.GetString("Watermark_Comment", resourceCulture);
            }
        }
        
        public static string Watermark_Email {
            get {
                return ResourceManager.GetString("Watermark_Email", resourceCulture);
            }
        }
        
        public static string Watermark_Feedback {
            get {
                return ResourceManager.GetString("Watermark_Feedback", resourceCulture);
            }
        }
        
        public static string Watermark_Name {
            get {
                return ResourceManager.GetString("Watermark_Name", resourceCulture);
            }
        }
    }
}
