/*
 * Holds the pieces drawn around one EQ band: a title, a background image path, top and bottom unit
 * labels with their values, and a middle value.
 */
using IXVEVO.Omen.Core.UI.Common.Models;
using System;

namespace IXVEVO.Omen.AccessoryMonitorAudioModule.Structs
{
    public class EQBandBackgroundControl
    {
        public IMenuItem UnitTitle
        { get; set; }
        
        public String BackgrundImagePath
        { get; set; }
        
        public IMenuItem TopUnit
        { get; set; }
        
        public IMenuItem TopUnitValue
        { get; set; }
        
        public IMenuItem BottomUnit
        { get; set; }
        
        public IMenuItem BottomUnitValue
        { get; set; }
        
        public IMenuItem MiddleUnitValue
        { get; set; }
    }
}
