/*
 * Defines a performance control message made of a command number and an untyped payload. It also
 * defines a payload type whose two reload options are set only through its constructor. Both types
 * are marked Serializable.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.Structs
{
   using Enums;
   using System;

   [Serializable]
   public class PerformanceControlMsg
   {
      public int Command;
      public object Data;
   }
   [Serializable]
   public class PerformanceControlReloadSettings
   {
      public bool IsDTBiosControlOverriddenBySw
      {
         get;
         private set;
      }
      public bool ResetPL1
      {
         get;
         private set;
      }

      /// <summary>
      /// Both options are false when omitted.
      /// </summary>
      public PerformanceControlReloadSettings(bool isDTBiosControlOverriddenBySw = false, bool resetPL1 = false)
      {
         IsDTBiosControlOverriddenBySw = isDTBiosControlOverriddenBySw;
         ResetPL1 = resetPL1;
      }
   }
}
