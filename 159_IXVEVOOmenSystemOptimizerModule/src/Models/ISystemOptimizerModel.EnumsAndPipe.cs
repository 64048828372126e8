/*
 * Enums for scheduling (a weekly or monthly trigger, AM or PM) and for sorting a list by name or
 * memory size in either direction. Also adds interface members for reading booster status and for
 * sending a ServiceOperator command with an optional payload through SendPipeToBG or
 * SendPipeToOptimizerHelper.
 */
using System;
using System.Collections.Generic;
using static IXVEVO.Omen.SystemOptimizerModule.Models.ISystemOptimizerModel;
using IXVEVO.Omen.SystemOptimizer;
using IXVEVO.Omen.Core.Model.DataStructure.Enums.SystemOptimizer;
using SystemCleanerLib;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public enum TriggerConfigure
    {
        WEEKLY,
        MONTHLY
    }

    public enum AMPM
    {
        AM,
        PM
    }

    public enum HEAD_SORT
    {
        NAME_INCREASE,
        NAME_DECREASE,
        MEM_SIZE_INCREASE,
        MEM_SIZE_DECREASE
    }

    public partial interface ISystemOptimizerModel
    {
        // The other members (and GetBgReadyHandle) are declared once, in ISystemOptimizerModel.cs.
        ServiceOperator GetBoosterStatus();
        void SendPipeToBG(ServiceOperator command, object obj = null);
        void SendPipeToOptimizerHelper(ServiceOperator command, object obj = null);
    }
}
