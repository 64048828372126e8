using System;
using System.Collections.Generic;
using TyphonChasisLightingSDK.Enums;

namespace TyphonChasisLightingSDK
{
    public static partial class FanHelper
    {
        /// <summary>
        /// One SET_FAN_INFO packet per 59 values, package indexes counted from 1. Slots after the
        /// last value are filled with IGNORE_THIS_FAN.
        /// </summary>
        private static unsafe List<FanIoCommand> PopulateFanIoCommand(List<byte> info, CommandMode mode)
        {
            var commandList = new List<FanIoCommand>();
            int packageCount = (int)Math.Ceiling((double)info.Count / FanIoCommand.INFO_BYTES_SIZE);
            for (int i = 0; i < packageCount; ++i)
            {
                var command = new FanIoCommand();
                command.Length = (byte)MCU_DATA_SIZE;
                command.Type = CommandType.SET_FAN_INFO;
                command.Mode = mode;
                command.NumOfTotalpackages = (byte)packageCount;
                command.PackageIndex = (byte)(i + 1);
                for (int j = 0; j < FanIoCommand.INFO_BYTES_SIZE; ++j)
                {
                    int index = i * FanIoCommand.INFO_BYTES_SIZE + j;
                    command.InfoBytes[j] = index < info.Count ? info[index] : FanIoCommand.IGNORE_THIS_FAN;
                }
                commandList.Add(command);
            }
            return commandList;
        }
    }
}
