/*
 * Static checks for user-entered device settings: numeric limits, names, passwords, dates, IPv4
 * addresses, gateways, subnet masks, and which keys count as non-editing keystrokes. The
 * integer-returning checks report a code. In most of them 0 means accepted and other values name
 * the failed rule, but IsCheckNewPassword returns 4 when every rule passes. Address-like strings
 * are split on dots and parsed with int.Parse inside a try block, so malformed input is logged
 * through Log.Instance and turned into a refusal rather than thrown. Subnet checking classifies
 * the IP by its first octet and hands the mask octets to a class-specific routine built on
 * SubnetMaskRangeCheck. Regex patterns are held in private static strings and compiled anew on
 * each call.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Fieldbus.LogUtility;
using System.Windows.Input;

namespace Fieldbus.DAL.DTO
{
    /// <summary>
    /// Validator class
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Gets the special character pattern expression.
        /// </summary>
        static string _specialCharacterPattern = @"^[#$%^*}{:|!,?~&<>'"" ]";

        /// <summary>
        /// Gets the alphabetic pattern expression.
        /// </summary>
        static string _alphabeticPatternOnly = @"^[a-zA-Z]+$";

        /// <summary>
        /// Gets the letter or special character pattern expression.
        /// </summary>
        static string _specialCharacters = @"^[A-z-_/.#$%^*()}{:;+=|!,?~@&amp<>'"" ]";

        /// <summary>
        /// Gets the non-alphanumeric (special character) pattern expression.
        /// </summary>
        static string _nonAlphaNumeric = @"^[-_/.#$%^*()}{:;+=|!,?~@&<>'"" ]";
       
        /// <summary>
        /// True when the last validation of a page found no error.
        /// </summary>
        public static bool IsValid = false;


        /// <summary>
        /// Gets the non-digit pattern expression.
        /// </summary>
        static string _nonDigitPattern = @"[^0-9]+";

        /// <summary>
        /// gets the AlphaNumeric pattern Expression only AlphaNumerics
        /// </summary>
        static string _alphaNumericpattern = @"^[a-zA-Z0-9]*$";

        /// <summary>
        /// gets the station name pattern: lowercase letters, digits, '-' and '.' only
        /// </summary>
        static string _stationNamepattern = @"^[a-z0-9-.]*$";

        /// <summary>
        /// gets the only numbers.
        /// </summary>
        static string _onlyForNumbers = @"^[0-9]+$";
        
        /// <summary>
        /// Cycle Limit Validation
        /// </summary>
        public static int IsCycleLimitValid(uint limitValue, uint cycleCount, uint countType)
        {
            // Returns 1 when the limit exceeds 20,000,000 and 3 when it is 0. Every value from 1
            // to 20,000,000 returns 0, so 5000 gives 0.
            if (limitValue > 20000000)
            {
                return 1;
            }
            else
            {
                if (limitValue == 0)
                {
                    return 3;
                }
                return 0;
            }

        }

        /// <summary>
        /// Accepts 0 through 120 inclusive; 121 and above return false.
        /// </summary>
        public static bool IsDebounceTimeValid(uint DeBounceValue)
        {
            if (DeBounceValue > 120)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For Null Validations
        /// </summary>
        public static bool IsCheckNull(string name)
        {
            // Empty and null are both refused, but a string of spaces counts as present and
            // returns true.
            if (string.IsNullOrEmpty(name))
                return false;

            return true;
        }


        /// <summary>
        /// For Null Validations
        /// </summary>
        public static int IsCheckNull(string name, bool validString)
        {
            // The emptiness test runs first, so an empty name returns 1 even when validString is
            // false. 2 means the caller has already judged the content invalid.
            if (string.IsNullOrEmpty(name))
                return 1;

            if (!validString)
                return 2;

            return 0;
        }

        /// <summary>
        /// For Ipaddress Validations
        /// </summary>
        public static bool IPValidation(string ipAddress)
        {
            // A null address throws on Split and lands in the same catch, so it is logged and
            // refused. Because int.Parse accepts surrounding white space and a leading sign, parts
            // such as " 10" or "+5" still parse.
            try
            {
                // int.Parse throws on an empty or non-numeric part, and fewer than four parts
                // throws on indexing. Both land in the catch and return false. An address with
                // more than four parts is refused.
                int[] _ipArray = ipAddress.Split('.').Select(int.Parse).ToArray();

                // The first octet must be 1 to 223, which rejects 0 and everything from 224
                // upward. The last octet stops at 254, so 255 is refused there, and no octet may
                // be negative.
                if (_ipArray.Length > 4 || (_ipArray[0] < 1 || _ipArray[0] > 223) || _ipArray[3] < 0 || _ipArray[3] > 254 || _ipArray[1] < 0 || _ipArray[1] > 255 || _ipArray[2] < 0 || _ipArray[2] > 255)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return false;
            }
            return true;
        }


        public static bool GateWayValidation(string gateWayAddress)
        {
            try
            {
                if (!string.IsNullOrEmpty(gateWayAddress))
                {
                    int[] _ipArray = gateWayAddress.Split('.').Select(int.Parse).ToArray();

                    if (_ipArray.Length > 4 || _ipArray[0] < 0 || _ipArray[0] > 223 || _ipArray[3] < 0 || _ipArray[3] > 254 || _ipArray[1] < 0 || _ipArray[1] > 255 || _ipArray[2] < 0 || _ipArray[2] > 255)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For System Date Validations
        /// </summary>
        public static bool SystemDateValidation(string SystemDate)
        {
            // DateTime.Parse reads the string with the current culture, so the accepted formats
            // follow the machine's settings. Any date in 2001 or later passes, a date in the year
            // 2000 returns false, and null or unparseable text is logged and returns false.
            try
            {
                DateTime _dateTime = DateTime.Parse(SystemDate);

                if (_dateTime.Year < 2001)
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For StationName Validations
        /// </summary>
        public static int StationNameValidation(string StationName, string StationNameCache)
        {
            // Result codes: 0 accepted (also for null or empty names), 1 a character outside
            // lowercase letters, digits, '-' and '.', 2 a leading '-' or '.', 3 a trailing one, 4
            // a dot-separated label of length 0 or over 63, 5 a label of one to three digits only,
            // 6 a "port-" label with a digit after the prefix, 7 an exception.
            try
            {
                if (!string.IsNullOrEmpty(StationName))
                {
                    // Uppercase letters fail this pattern, so "IO-1" returns 1 while "io-1" goes
                    // on to the label checks.
                    Regex _stringpattern = new Regex(_stationNamepattern);

                    if (!_stringpattern.IsMatch(StationName))
                    {
                        return 1;
                    }
                    else
                    {
                        if (StationName.StartsWith("-") || StationName.StartsWith("."))
                        {
                            return 2;
                        }
                        else if (StationName.EndsWith("-") || StationName.EndsWith("."))
                        {
                            return 3;
                        }

                        // Each dot-separated label is checked in turn and the first failing rule
                        // wins. Two adjacent dots yield an empty label, which returns 4. "io.1"
                        // returns 5 on its label "1". "io-.x" returns 3 because "io-" ends with
                        // '-'.
                        foreach (string label in StationName.Split('.'))
                        {
                            if (label.StartsWith("-") || label.StartsWith("."))
                            {
                                return 2;
                            }
                            else if (label.EndsWith("-") || label.EndsWith("."))
                            {
                                return 3;
                            }

                            Regex _digitPattern = new Regex(_onlyForNumbers);

                            // 63 is the longest label accepted. A label of four or more digits,
                            // such as "1234", passes this check.
                            if (label.Length < 1 || label.Length > 63)
                            {
                                return 4;
                            }
                            else if (label.Length < 4 && _digitPattern.IsMatch(label))
                            {
                                return 5;
                            }
                            else if (label.StartsWith("port-"))
                            {
                                // The five-character prefix is stripped before looking for digits:
                                // "port-a1" returns 6 because "a1" holds a digit, while "port-abc"
                                // passes.
                                if (label.Remove(0, 5).Any((c) => Char.IsDigit(c)))
                                {
                                    return 6;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return 7;
            }
            return 0;
        }

        /// <summary>
        /// For Password Validations
        /// </summary>
        public static int IsCheckPassword(string password, string devicePassword)
        {
            // Empty input returns 1 before the comparison. Any mismatch with the device password,
            // including a difference only in case, returns 2; 0 means they match exactly.
            if (string.IsNullOrEmpty(password))
                return 1;
            else if (password != devicePassword)
                return 2;

            return 0;
        }

        /// <summary>
        /// For New Password Validations
        /// </summary>
        public static int IsCheckNewPassword(string newPassword, string password)
        {
            // Length must be 6 to 12 characters inclusive and is checked before the sameness test.
            // A 5-character password equal to the old one therefore returns 2, not 3.
            if (string.IsNullOrEmpty(newPassword))
                return 1;
            else if (newPassword.Length < 6 || newPassword.Length > 12)
                return 2;
            else if (newPassword == password)
                return 3;

            return 4;
        }


        #region Subnet Mask Validation



        /// <summary>
        /// To check the subnet mask valid number
        /// </summary>
        public static Boolean SubnetMaskRangeCheck(int lnSubnetMaskOctet, Boolean bLastOctet)
        {
            Boolean bRetVal = false;

            //checking the last octect separately,because it contains different subnetmaskvalue
            if (bLastOctet == false)
            {
                switch (lnSubnetMaskOctet)
                {
                    case 0:
                    case 128:
                    case 192:
                    case 224:
                    case 240:
                    case 248:
                    case 252:
                    case 254:
                    case 255:
                        bRetVal = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (lnSubnetMaskOctet)
                {
                    case 0:
                    case 128:
                    case 192:
                    case 224:
                    case 240:
                    case 248:
                    case 252:
                        bRetVal = true;
                        break;
                    default:
                        break;
                }
            }
            return bRetVal;
        }


        /// <summary>
        /// To check IP subnet is valid or not
        /// </summary>
        public static Boolean IsSubnetMaskValid(string ipAddress, string subnetMask)
        {
            Boolean bRetVal = false;

            try
            {
                // _ipClass starts at 'A', but IPAddressClass overwrites it whenever it returns
                // true, so the start value never decides a case.
                char _ipClass = 'A';
                int[] _ipOctet = ipAddress.Split('.').Select(int.Parse).ToArray();
                // Null input, or non-numeric parts in either string, throw here. The exception is
                // logged and the result stays false.
                int[] _subnetOctet = subnetMask.Split('.').Select(int.Parse).ToArray();

                //to identify the IP class
                if (!IPAddressClass(_ipOctet, ref _ipClass))
                    return false;

                //Validate subnetmask by identified class
                switch (_ipClass)
                {
                    case 'A':
                        bRetVal = ClassAValidation(_subnetOctet, bRetVal);
                        break;

                    case 'B':
                        bRetVal = ClassBValidation(_subnetOctet, bRetVal);
                        break;

                    case 'C':
                        bRetVal = ClassCValidation(_subnetOctet, bRetVal);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// to identify the ipaddress class
        /// </summary>
        private static Boolean IPAddressClass(int[] ipOctet, ref char ipClass)
        {
            // A first octet of 1–127 is class A, 128–191 class B and 192–223 class C. 0 and 224
            // upward return false, which IsSubnetMaskValid turns into a refused mask.
            if (ipOctet[0] >= 1 && ipOctet[0] <= 127)
            {
                ipClass = 'A';
            }
            else if (ipOctet[0] >= 128 && ipOctet[0] <= 191)
            {
                ipClass = 'B';
            }
            else if (ipOctet[0] >= 192 && ipOctet[0] <= 223)
            {
                ipClass = 'C';
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// To set the subnet mask for class C
        /// </summary>
        private static Boolean ClassCValidation(int[] subnetOctet, Boolean bRetVal)
        {
            // All three leading octets must be 255, and the fourth is checked against the
            // last-octet set.
            if (subnetOctet[0] == 255 && subnetOctet[1] == 255 && subnetOctet[2] == 255)
            {
                if ((SubnetMaskRangeCheck(subnetOctet[3], true)))
                {
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// To set the subnet mask for class B
        /// </summary>
        private static Boolean ClassBValidation(int[] subnetOctet, Boolean bRetVal)
        {
            if (subnetOctet[0] == 255 && subnetOctet[1] == 255)
            {
                if (SubnetMaskRangeCheck(subnetOctet[2], false))
                {
                    //subnetmask validaion for ClassB
                    if (subnetOctet[2] == 255)
                    {
                        if ((SubnetMaskRangeCheck(subnetOctet[3], true)))
                        {
                            bRetVal = true;
                        }
                    }
                    else if (subnetOctet[3] == 0)
                    {
                        bRetVal = true;
                    }
                }
            }
            return bRetVal;
        }
        /// <summary>
        ///  To set the subnet mask for class A
        /// </summary>
        private static Boolean ClassAValidation(int[] subnetOctet, Boolean bRetVal)
        {
            if (subnetOctet[0] == 255)
            {
                if (SubnetMaskRangeCheck(subnetOctet[1], false))
                {
                    //subnetmask  validaion for ClassA
                    if (subnetOctet[1] == 255)
                    {
                        if (SubnetMaskRangeCheck(subnetOctet[2], false))
                        {
                            if (subnetOctet[2] == 255)
                            {
                                if ((SubnetMaskRangeCheck(subnetOctet[3], true)))
                                {
                                    bRetVal = true;
                                }
                            }
                            else if (subnetOctet[3] == 0)
                            {
                                bRetVal = true;
                            }
                        }
                    }
                    else if (subnetOctet[2] == 0 && subnetOctet[3] == 0)
                    {
                        bRetVal = true;
                    }
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// To validate the Ipaddress and Subnetmask
        /// </summary>
        public static Boolean SubnetMaskValidation(string ipAddress, string subnetMask)
        {
            // Wraps IsSubnetMaskValid so callers get the class-aware check. The one-argument
            // overload instead judges a mask without any address.
            if (!IsSubnetMaskValid(ipAddress, subnetMask))
                return false;

            return true;
        }

        /// <summary>
        /// To return the Subnet Mask as per class
        /// </summary>
        public static string ReturnSubnetMask(string ipAddress)
        {
            try
            {
                int[] _ipOctet = ipAddress.Split('.').Select(int.Parse).ToArray();
                if (_ipOctet[0] <= 127)
                {
                    return "255.0.0.0";
                }
                else if (_ipOctet[0] >= 128 && _ipOctet[0] <= 191)
                {
                    return "255.255.0.0";
                }
                else if (_ipOctet[0] >= 192 && _ipOctet[0] <= 223)
                {
                    return "255.255.255.0";
                }
                else if (_ipOctet[0] > 255)
                {
                    return "0.0.0.0";
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return "0.0.0.0";

        }

        #endregion

        /// <summary>
        /// For Specialcharacters Validations
        /// </summary>
        public static bool IsAlphabetic(string data)
        {
            // The pattern is anchored only at the start, so the result depends on the first
            // character alone: "abc" and "#x" both match, and an empty string does not. A null
            // string makes IsMatch throw ArgumentNullException, which is not caught here.
            Regex _specialpattern = new Regex(_specialCharacters);

            return _specialpattern.IsMatch(data);
        }

        /// <summary>
        /// For Special Characters Validations
        /// </summary>
        public static bool IsSpecialCharacter(string data)
        {
            // Only the first character is tested, so "#abc" and " abc" return true while "a#"
            // returns false.
            Regex _specialPattern = new Regex(_specialCharacterPattern);

            return _specialPattern.IsMatch(data);
        }

        /// <summary>
        /// For Only Alphabets Validation
        /// </summary>
        public static bool IsAlphabeticOnly(string data)
        {
            // The pattern is anchored at both ends and needs at least one letter, so both an empty
            // string and "abc1" return false.
            Regex _alphaPattern = new Regex(_alphabeticPatternOnly);

            return _alphaPattern.IsMatch(data);
        }

        /// <summary>
        /// For Alphanumeric Validation
        /// </summary>
        public static bool IsAlphaNumericOnly(string data)
        {
            // The * quantifier lets an empty string match, so "" returns true, while any space or
            // symbol anywhere returns false.
            Regex _alphaPattern = new Regex(_alphaNumericpattern);

            return _alphaPattern.IsMatch(data);
        }

        /// <summary>
        /// For Numeric Values Validation
        /// </summary>
        public static bool ContainsNonDigit(string data)
        {
            // The pattern has no anchors, so a single non-digit anywhere gives true. "12a3" is
            // true, and "123" and "" are false.
            Regex _nonDigitRegex = new Regex(_nonDigitPattern);

            return _nonDigitRegex.IsMatch(data);
        }

        /// <summary>
        /// For StationName Validation
        /// </summary>
        public static bool IsStationNameValid(string data)
        {
            Regex _stationNameRegex = new Regex(_stationNamepattern);
            // Matches the whole string, including an empty one, against lowercase letters, digits,
            // '-' and '.'. It does not apply the label rules of StationNameValidation, so "-a..b"
            // passes here.
            return _stationNameRegex.IsMatch(data);
        }

        /// <summary>
        /// For BluetoothTimer Validation
        /// </summary>
        public static bool BluetoothTimerValidation(ushort timer)
        {
            // Accepts 1 through 20; 0, and 21 and above, return false.
            if (timer > 0 && timer < 21)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checking the invalid keydown event.
        /// </summary>
        public static bool IsInvalidKeyDown(Key keyvalue)
        {
            // Returns true for the listed editing, navigation, modifier and system keys, and for
            // Ctrl+A, Ctrl+C, Ctrl+Z and Ctrl+X. The modifier test is an equality, so Ctrl+Shift+C
            // does not count. The result reads the current keyboard state through
            // Keyboard.Modifiers at call time.
            if (keyvalue == Key.Delete
                || keyvalue == Key.Tab
                || keyvalue == Key.Return
                || keyvalue == Key.LeftShift
                || keyvalue == Key.RightShift
                || keyvalue == Key.Capital
                || keyvalue == Key.LeftCtrl
                || keyvalue == Key.RightCtrl
                || keyvalue == Key.LeftAlt
                || keyvalue == Key.RightAlt
                || keyvalue == Key.LWin
                || keyvalue == Key.RWin
                || keyvalue == Key.Up
                || keyvalue == Key.Down
                || keyvalue == Key.Prior
                || keyvalue == Key.Next
                || keyvalue == Key.Left
                || keyvalue == Key.Right
                || keyvalue == Key.NumLock
                || keyvalue == Key.Escape
                || keyvalue == Key.Snapshot
                || keyvalue == Key.Scroll
                || keyvalue == Key.Home
                || keyvalue == Key.Back
                || keyvalue == Key.End
                || keyvalue == Key.System
                || ((keyvalue == Key.A) && (Keyboard.Modifiers == ModifierKeys.Control))
                || ((keyvalue == Key.C) && (Keyboard.Modifiers == ModifierKeys.Control))
                || ((keyvalue == Key.Z) && (Keyboard.Modifiers == ModifierKeys.Control))
                || ((keyvalue == Key.X) && (Keyboard.Modifiers == ModifierKeys.Control)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Judges the mask on its own, without an IP address or class, unlike the two-argument
        /// overload.
        /// </summary>
        public static Boolean SubnetMaskValidation(string subnetMaskUI)
        {
            Boolean bRetVal = false;

            try
            {
                // Null or empty input returns false here without parsing.
                bRetVal = IsCheckNull(subnetMaskUI);

                if (bRetVal)
                {
                    // A mask with fewer than four parts throws when indexed and is logged and
                    // refused in the catch.
                    int[] _ipOctet = subnetMaskUI.Split('.').Select(int.Parse).ToArray();

                    // Four octets of 0 to 255, the first not 0, whose bits are contiguous ones
                    // followed by zeros (the inverted mask plus one is a power of two).
                    if (_ipOctet.Length > 4 || _ipOctet.Any(octet => octet < 0) || _ipOctet[0] == 0 || _ipOctet[0] > 255 || _ipOctet[1] > 255 || _ipOctet[2] > 255 || _ipOctet[3] > 255)
                    {
                        bRetVal = false;
                    }
                    else
                    {
                        uint inverted = ~(uint)(_ipOctet[0] << 24 | _ipOctet[1] << 16 | _ipOctet[2] << 8 | _ipOctet[3]);
                        bRetVal = (inverted & (inverted + 1)) == 0;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return false;
            }
            return bRetVal;
        }
    }
}
