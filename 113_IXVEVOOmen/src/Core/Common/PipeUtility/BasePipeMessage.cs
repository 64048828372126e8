/*
 * Empty serializable base whose XmlInclude attributes register four message types with
 * XmlSerializer, so instances of them can be written and read where a BasePipeMessage is declared.
 */
using IXVEVO.Omen.Core.Model.DataStructure.AccessoryMonitor;
using IXVEVO.Omen.Core.Model.DataStructure.Modules.DragonKeyboard.Structs;
using IXVEVO.Omen.Core.Model.DataStructure.Structs;
using System;
using System.Xml.Serialization;

namespace IXVEVO.Omen.Core.Common.PipeUtility
{
    [Serializable]
    [XmlInclude(typeof(DynamicCrosshairData))]
    [XmlInclude(typeof(PerseusRevMsg))]
    [XmlInclude(typeof(MessageDragonKB))]
    [XmlInclude(typeof(PerformanceControlMsg))]
    public class BasePipeMessage
    {
    }
}
