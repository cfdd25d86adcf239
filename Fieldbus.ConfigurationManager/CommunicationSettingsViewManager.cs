/*
 * Finds the COM ports of attached devices whose device ID holds one of two vendor/product ID pairs
 * by querying Win32_PnPEntity through WMI on the local machine, and forwards session-ID and
 * device-scan requests to SerialComManager. GetCommPorts connects to root\CIMV2 through
 * PrepareOptions and PrepareScope. It then enumerates devices on a separate thread and waits for
 * that thread, so the call blocks until the query finishes.
 */
using System.Management;
using System;
using System.Collections.Generic;
using NLog;
using System.Threading;
using Fieldbus.CommunicationManager;
using Fieldbus.LogUtility;
using System.Text.RegularExpressions;

namespace Fieldbus.ConfigurationManager
{
    public class CommunicationSettingsViewManager
    {
        /// <summary>
        /// Returns names such as "COM5" for devices matched by VID and PID: the USB pair when
        /// isUSBChecked is true, otherwise the BLE pair. A WMI error is logged and whatever was
        /// found is returned, possibly an empty list.
        /// </summary>
        public List<string> GetCommPorts(bool isUSBChecked)
        {
            ManagementObjectSearcher portSearcher;
            const int USB_VID_STM = 0x0483;
            const int USB_PID_STM_DEFAULT = 0x5750;

            const int BLE_VID_STM = 0x2458;
            const int BLE_PID_STM_DEFAULT = 0X0001;

            List<string> lstComPorts = new List<string>();
            int VID = USB_VID_STM;
            int PID = USB_PID_STM_DEFAULT;

            try
            {
                var option = PrepareOptions();
                var scope = PrepareScope(Environment.MachineName, option, @"\root\CIMV2");

                ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity");
                portSearcher = new ManagementObjectSearcher(scope, query);
                // Only the worker thread adds to lstComPorts, and Join returns before the list is
                // read, so the caller gets the finished list.
                Thread th = new Thread(() =>
                {
                    // A WMI failure on this thread is logged here, because the catch below only
                    // sees exceptions from the calling thread.
                    try
                    {
                        using (portSearcher)
                        {
                            foreach (ManagementObject device in portSearcher.Get())
                            {
                                if (device != null)
                                {
                                    object CaptionObj = device["Caption"];
                                    if (CaptionObj != null)
                                    {
                                        string caption = CaptionObj.ToString();
                                        // A caption such as "USB Serial Device (COM5)" gives
                                        // "COM5": the text after "(" with a trailing ")" removed.
                                        if (caption.Contains("(COM"))
                                        {
                                            int indexOfStringCOM = caption.IndexOf("(COM", StringComparison.InvariantCulture);
                                            string portName = caption.Substring(indexOfStringCOM + 1).TrimEnd(')');
                                            var deviceId = device["deviceid"].ToString();

                                            // The pair chosen here is the same for every device,
                                            // so the pattern depends only on isUSBChecked.
                                            if (!isUSBChecked)
                                            {
                                                VID = BLE_VID_STM;
                                                PID = BLE_PID_STM_DEFAULT;
                                            }

                                            // IDs are formatted as four lowercase hex digits and
                                            // matched case-insensitively, so the USB pair gives
                                            // VID_0483\&PID_5750, which matches
                                            // "VID_0483&PID_5750" anywhere in the device ID.
                                            string pattern = string.Format("VID_{0:x4}\\&PID_{1:x4}", VID, PID);
                                            Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
                                            if (_rx.Match(deviceId).Success)
                                            {
                                                lstComPorts.Add(portName);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (ManagementException e)
                    {
                        Log.Instance.Log(NLog.LogLevel.Error, e, e.Message);
                    }
                });
                th.Start();
                th.Join();
            }
            catch (ManagementException e)
            {
                Log.Instance.Log(NLog.LogLevel.Error, e, e.Message);
            }
            return lstComPorts;
        }

        /// <summary>
        /// Impersonates the caller and enables privileges for the WMI connection.
        /// </summary>
        public ConnectionOptions PrepareOptions()
        {
            return new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate,
                Authentication = AuthenticationLevel.Default,
                EnablePrivileges = true
            };
        }

        /// <summary>
        /// Builds a path such as \\MACHINE\root\CIMV2 and connects at once, so a connection failure
        /// surfaces here rather than at the query.
        /// </summary>
        public ManagementScope PrepareScope(string machineName, ConnectionOptions options, string path)
        {
            ManagementScope scope = new ManagementScope
            {
                Path = new ManagementPath(@"\\" + machineName + path),
                Options = options
            };
            scope.Connect();
            return scope;
        }

        /// <summary>
        /// This wrapper catches and logs exceptions; StopBTDeviceScan and ScanBTDevices let
        /// exceptions from SerialComManager reach their caller.
        /// </summary>
        public void ReadSessionID()
        {
            try
            {
                SerialComManager.Instance.SendSessionIDCommand(DAL.Constants.Enums.CMDID.SESSION_ID_REQUEST);
            }
            catch (System.Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        public void StopBTDeviceScan()
        {
            SerialComManager.Instance.StopScan();
        }

        public void ScanBTDevices(string comPort)
        {
            SerialComManager.Instance.ScanBTDevices(comPort);
        }
    }
}
