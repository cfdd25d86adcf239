namespace Fieldbus.ConfigurationManager
{
	using System;
	using System.Reflection;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;

	using Fieldbus.CommunicationManager;
	using Fieldbus.DAL;
	using Fieldbus.DAL.DTO;
	using Fieldbus.DAL.Constants;
	using System.Security.Permissions;
	using System.Security;
	using Microsoft.Win32;
	using Fieldbus.LogUtility;
	using NLog;
	using ConfigurationObject = Fieldbus.DAL.Constants.Enums.ConfigurationObject;
	using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;

	public class PortConfigViewManager
	{
		#region Data members
		public List<byte> LstModifiedData = new List<byte>();
		public List<byte[]> LstData = new List<byte[]>();
		#endregion
		
		/// <summary>
		/// Collects the modified data into LstModifiedData and LstData
		/// </summary>
		/// <param name="objNewValue"></param>
		/// <param name="objOldValue"></param>
		/// <param name="instance"></param>
		public void GetModifiedData(IOConfigDTO objNewValue, IOConfigDTO objOldValue, int instance)
		{
				try
				{
					PropertyInfo[] arrProperties = objNewValue.GetType().GetProperties();
					foreach (PropertyInfo p in arrProperties)
					{
						// Compared with the static Equals, so a property that is null (an unset
						// text row) neither throws nor stops the rest of the comparison.
						if (!Equals(p.GetValue(objNewValue, null), p.GetValue(objOldValue, null)))
						{
							var propInfo = typeof(IOConfigDTO).GetProperty(p.Name);
							if (propInfo != null)
							{
								RowNumberAttribute customRowNum = (from a in propInfo.GetCustomAttributes(typeof(RowNumberAttribute), false)
																   select a).Cast<RowNumberAttribute>().FirstOrDefault();
								// Properties without a RowNumberAttribute are skipped even when
								// their value changed.
								if (customRowNum != null)
								{
									int rowNum = customRowNum.RowNum; int intDataTypeLength = customRowNum.DataTypeLength;
									// The same request is built twice: once appended to the flat
									// byte list that gets sent, and once as its own array in
									// LstData.
									LstModifiedData.AddRange(CommandsManager.CreateTRCForWriteParams(rowNum, instance, p.GetValue(objNewValue, null),
										ConfigurationObject.IOCONFIG, intDataTypeLength));
									LstData.Add(CommandsManager.CreateTRCForWriteParams(rowNum, instance, p.GetValue(objNewValue, null),
										ConfigurationObject.IOCONFIG, intDataTypeLength).ToArray());
								}
							}
						}

					}
				}
				catch (Exception ex)
				{
					Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
				}
			
		}


		/// <summary>
		/// This function sends the command to set the value of Digital Output.
		/// </summary>
		/// <param name="instance">Instance of the Digital Output</param>
		/// <param name="dataValue"> DataValue of the Digital Output</param>
		public void WriteForceValue(ushort instance, ushort dataValue)
		{
			try
			{
				// The list is cleared so earlier modified data is not sent along with the force
				// request.
				LstModifiedData.Clear();
				// If the DTO property or its attribute is missing, the row and length keep their
				// previous values (0 at first), and the request is built with them.
				int rowNum = 0, dataTypeLen = 0;

				// The UserMode write comes before ForceValue in the same request, so the force
				// mode is set before the value.
				GetRowNumberDetails(ref rowNum, ref dataTypeLen, "UserMode");
				LstModifiedData.AddRange(CommandsManager.CreateTRCForWriteParams(rowNum, instance,
				(short)Enums.USERMODE.FORCE, ConfigurationObject.DO, dataTypeLen));

				GetRowNumberDetails(ref rowNum, ref dataTypeLen, "ForceValue");
				LstModifiedData.AddRange(CommandsManager.CreateTRCForWriteParams(rowNum, instance,
					dataValue, ConfigurationObject.DO, dataTypeLen));

				// This flag is set before sending; nothing in this method clears it.
				SerialComManager.Instance.BlnInProgress = true;
				SerialComManager.Instance.SendCommand(ref LstModifiedData, CMDID.PARAM_WRITE_REQUEST);

			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}

		/// <summary>
		/// Gets the row number details from the DigitalOutput DTO
		/// </summary>
		/// <param name="rowNum"></param>
		/// <param name="dataTypeLength"></param>
		/// <param name="strPropertyName"></param>
		private void GetRowNumberDetails(ref int rowNum, ref int dataTypeLength, string strPropertyName)
		{
			PropertyInfo prop = typeof(DigitalOutputDTO).GetProperty(strPropertyName);
			if (prop != null)
			{
				RowNumberAttribute customRowNum = (from a in prop.GetCustomAttributes(typeof(RowNumberAttribute), false)
												   select a).Cast<RowNumberAttribute>().FirstOrDefault();
				if (customRowNum != null)
				{
					rowNum = customRowNum.RowNum;
					dataTypeLength = customRowNum.DataTypeLength;
				}
			}

		}

		
		/// <summary>
		/// Check if any modified data exists in IOConfig
		/// </summary>
		/// <param name="module1"></param>
		/// <param name="module1Cache"></param>
		/// <param name="module2"></param>
		/// <param name="module2Cache"></param>
		/// <param name="module3"></param>
		/// <param name="module3Cache"></param>
		/// <returns></returns>
		public bool IsModifiedDataExist(ref IOConfigDTO module1, ref IOConfigDTO module1Cache,
										ref IOConfigDTO module2, ref IOConfigDTO module2Cache,
										ref IOConfigDTO module3, ref IOConfigDTO module3Cache)
		{
			try
			{
				// Modules map to instances 1, 2 and 3. Modified data is added to the existing
				// lists and never cleared here, so repeated calls build on earlier results.
				if (!object.Equals(module1, module1Cache)) { GetModifiedData(module1, module1Cache, 1); }

				if (!object.Equals(module2, module2Cache)) { GetModifiedData(module2, module2Cache, 2); }

				if (!object.Equals(module3, module3Cache)) { GetModifiedData(module3, module3Cache, 3); }
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}

			// The count is returned even after a caught exception, so it may reflect a partial
			// comparison.
			return LstModifiedData.Count > 0;
		}

		/// <summary>
		/// Trigger command to read port data
		/// </summary>
		public void ReadPortData()
		{
			try
			{
				CommandsManager commandManager = new CommandsManager();
				List<byte> lstCommand = commandManager.CreateTRCListForSelectiveParams(2, 36, 3,
						  ConfigurationObject.IOCONFIG).ToList();
				SerialComManager.Instance.SendCommand(ref lstCommand, CMDID.ALL_PARAM_READ_REQUEST);
			}
			catch (Exception ex)
			{
				Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
			}
		}
	}
}
