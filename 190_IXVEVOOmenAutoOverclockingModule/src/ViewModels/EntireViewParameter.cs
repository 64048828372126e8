namespace IXVEVO.Omen.AutoOverclockingModule.ViewModels
{
    public class EntireViewParameter
    {
        /// <summary>
        /// Confirm button call back
        /// </summary>

        public ConfirmCallback Callback;

        /// <summary>
        /// Add Callback function.
        /// </summary>
        public EntireViewParameter(ConfirmCallback callback)
        {
            //Add optional parameters
            if (callback != null)
            {
                // A null callback leaves the field null, so callers must null-check before
                // invoking it.
                Callback = callback;
            }
        }

        /// <summary>
        /// Signature matches ButtonActionEventHandler so the confirm page can hand the chosen
        /// action back to the custom control.
        /// </summary>
        public delegate void ConfirmCallback(Enums.ButtonActions act, object obj);
    }
}
