/*
 * Sends one force-value write for a single valve channel straight to the shared serial instance,
 * taking the target row and size from the ForceValue property's RowNumberAttribute.
 */
using Fieldbus.CommunicationManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Configuration;
using Fieldbus.LogUtility;
using NLog;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.DAL.Constants;
using static Fieldbus.DAL.Constants.Enums;
using Fieldbus.ConfigurationManager;

namespace Fieldbus.ConfigurationManager
{
    /// <summary>
    /// Writes only the force value, without setting user mode first and without touching
    /// BlnInProgress.
    /// </summary>
    public class ValveStatusViewManager
    {
        /// <summary>
        /// Reads only SelectedValue and ChanNum; valveEntity is passed by reference but is never
        /// reassigned, so the caller's object stays unchanged.
        /// </summary>
        public void WriteForceValue(ref ValveDTO valveEntity)
        {
            try
            {
                // SelectedValue 0 sends 1, and any other value sends 0.
                int ForceVal = valveEntity.SelectedValue == 0 ? 1 : 0 ;
                int Rownum = 0;
                int DataSize = 0;
                PropertyInfo propForceValue = valveEntity.GetType().GetProperty("ForceValue");
                if (propForceValue != null)
                {
                    RowNumberAttribute rowNumberAttribute = propForceValue.GetCustomAttributes(typeof(RowNumberAttribute), false).Cast<RowNumberAttribute>().FirstOrDefault();
                    if (rowNumberAttribute != null)
                    {
                        Rownum = rowNumberAttribute.RowNum;
                        DataSize = rowNumberAttribute.DataTypeLength;
                    }
                }
                // If ForceValue lacks the attribute, row 0 with size 0 is sent.
                List<byte> writeCmds = CommandsManager.CreateTRCForWriteParams(Rownum, valveEntity.ChanNum, ForceVal, ConfigurationObject.VALVE, DataSize);
                // The frame goes out immediately instead of being kept in a list, so nothing
                // builds up between calls.
                SerialComManager.Instance.SendCommand(ref writeCmds, CMDID.PARAM_WRITE_REQUEST);
            }
            catch (Exception ex)
            {
                // A failed lookup or send is logged and swallowed, so the caller gets no sign that
                // the force value was not written.
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }
    }
}
