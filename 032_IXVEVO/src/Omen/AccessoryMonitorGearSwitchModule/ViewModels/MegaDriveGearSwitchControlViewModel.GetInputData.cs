/*
 * Works out which inputs the monitor is showing, and returns each input source paired with its
 * rename type: one entry in Root viewing mode, or two entries otherwise. The values come from
 * awaited `_model` calls in a fixed order: first the viewing mode, then each input, then that
 * input's rename type. A null at any step is logged and ends that branch. The caller then gets
 * back whatever list has been built so far, and it is empty in every shown failure case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using IXVEVO.Omen.Core;
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.AccessoryMonitorGearSwitchModule.Models;
using Enums = IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor.Enums;

namespace IXVEVO.Omen.AccessoryMonitorGearSwitchModule.ViewModels
{
    public partial class MegaDriveGearSwitchControlViewModel : BaseMainViewModel
    {
        #region methods
        /// <summary>
        /// Always returns a list, never null. In non-Root mode the list holds both entries or
        /// neither. For example, if the primary input and its rename type resolve but
        /// `GetViewingModeInput(false)` returns null, the result is empty rather than one entry.
        /// </summary>
        protected async Task<List<InputData>> GetInputData()
        {
            List<InputData> inputs = new List<InputData>();

            this.LogInfo(this.GetType().Name + ", GetInputData()");
            // The layout the monitor shows now decides how many inputs are read.
            Enums.ViewingModeTypes? mode = await _model.GetViewingMode();
            // A null viewing mode does not equal Root under lifted nullable comparison. So a
            // failed mode query falls into the two-input branch below instead of stopping here.
            if (mode == Enums.ViewingModeTypes.Root)
            {
                // Root mode reads only the current input, so this branch adds at most one entry.
                Enums.InputSourceTypes? inputPrimaryLeft = (Enums.InputSourceTypes?)(await _model.GetCurrentInput());
                if (inputPrimaryLeft == null)
                {
                    this.LogError(this.GetType().Name + ", _model.GetCurrentInput() return NULL!");
                }
                else
                {
                    // The rename type is looked up with the resolved source value. This is why the
                    // source must be non-null before this call.
                    Enums.RenameInputTypes? rinputPrimaryLeft = (Enums.RenameInputTypes?)(await _model.GetRenameInputType(inputPrimaryLeft.Value));
                    if (rinputPrimaryLeft == null)
                    {
                        this.LogError(this.GetType().Name + ", _model.GetRenameInputType() return NULL!");
                    }
                    else
                    {
                        // The values are logged only after both lookups succeed. Failures are
                        // reported through the `LogError` calls instead.
                        this.LogInfo(String.Format("{0}, _model.GetCurrentInput(), input = {1}", this.GetType().Name, inputPrimaryLeft.Value));
                        this.LogInfo(String.Format("{0}, _model.GetRenameInputType(), rinput = {1}", this.GetType().Name, rinputPrimaryLeft.Value));
                        
                        InputData data = new InputData
                        {
                            InputSource = (Enums.InputSourceTypes)inputPrimaryLeft,
                            RenameInput = (Enums.RenameInputTypes)rinputPrimaryLeft,
                        };
                        inputs.Add(data);
                    }
                    inputPrimaryLeft = null;
                }
            }
            else
            {
                // The call with `true` supplies the entry that is stored first. The call with
                // `false` further down supplies the second entry.
                Enums.InputSourceTypes? inputPrimaryLeft = (Enums.InputSourceTypes?)(await _model.GetViewingModeInput(true));
                if (inputPrimaryLeft == null)
                {
                    this.LogError(this.GetType().Name + ", _model.GetViewingModeInput(inputPrimaryLeft) return NULL!");
                }
                else
                {
                    // If this rename lookup fails, the secondary input is never queried at all.
                    Enums.RenameInputTypes? rinputPrimaryLeft = (Enums.RenameInputTypes?)(await _model.GetRenameInputType(inputPrimaryLeft.Value));
                    if (rinputPrimaryLeft == null)
                    {
                        this.LogError(this.GetType().Name + ", _model.GetRenameInputType(rinputPrimaryLeft) return NULL!");
                    }
                    else
                    {
                        this.LogInfo(String.Format("{0}, _model.GetViewingModeInput(), inputPrimaryLeft = {1}", this.GetType().Name, inputPrimaryLeft.Value));
                        this.LogInfo(String.Format("{0}, _model.GetRenameInputType(), rinputPrimaryLeft = {1}", this.GetType().Name, rinputPrimaryLeft.Value));

                        // The secondary input is read only after the primary source and its rename
                        // type have both resolved.
                        Enums.InputSourceTypes? inputSecondaryRight = (Enums.InputSourceTypes?)(await _model.GetViewingModeInput(false));
                        if (inputSecondaryRight == null)
                        {
                            this.LogError(this.GetType().Name + ", _model.GetViewingModeInput(inputSecondaryRight) return NULL!");
                        }
                        else
                        {
                            Enums.RenameInputTypes? rinputSecondaryRight = (Enums.RenameInputTypes?)(await _model.GetRenameInputType(inputSecondaryRight.Value));
                            if (rinputSecondaryRight == null)
                            {
                                this.LogError(this.GetType().Name + ", _model.GetRenameInputType(rinputSecondaryRight) return NULL!");
                            }
                            else
                            {
                                this.LogInfo(String.Format("{0}, _model.GetViewingModeInput(), inputSecondaryRight = {1}", this.GetType().Name, inputSecondaryRight.Value));
                                this.LogInfo(String.Format("{0}, _model.GetRenameInputType(), rinputSecondaryRight = {1}", this.GetType().Name, rinputSecondaryRight.Value));

                                // Both entries are built only after all four lookups succeed. This
                                // is what keeps the result at both entries or none.
                                InputData data1 = new InputData
                                {
                                    InputSource = (Enums.InputSourceTypes)inputPrimaryLeft,
                                    RenameInput = (Enums.RenameInputTypes)rinputPrimaryLeft,
                                };
                                InputData data2 = new InputData
                                {
                                    InputSource = (Enums.InputSourceTypes)inputSecondaryRight,
                                    RenameInput = (Enums.RenameInputTypes)rinputSecondaryRight,
                                };
                                // The `true` input is added before the `false` input, so it sits
                                // at index 0 and the `false` input at index 1.
                                inputs.Add(data1);
                                inputs.Add(data2);
                            }
                        }
                        inputSecondaryRight = null;
                    }
                    inputPrimaryLeft = null;
                }
            }
            
            // Any early null leaves `inputs` empty or partly filled. In the paths shown it is
            // empty whenever any lookup failed.
            return inputs;
        }
        #endregion//methods
    }
}
