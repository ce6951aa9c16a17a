/*
 * Drives a contact IC card reader for memory cards protected by a three-byte security code, using
 * the native 4442 functions behind the ReadCardBase interface. ReadCard, WriteCard and ResetPwd
 * each open the device with the port and baud from the assigned ReadCardParam and work on one
 * 16-byte block. They close the device again before returning or throwing, except when the open
 * itself fails. A polling loop, started from the constructor, keeps its own handle in the same
 * _icdev field and reports changes in the card's first 16 bytes. ReadCardParam must be set before
 * any read, write or reset.
 */
using Evt.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DALLALIN.RMS.Infrastructure
{
    public class ICTouchCardUtil : ReadCardBase
    {
        /// <summary>
        /// Returns a device handle; callers treat any negative value as failure to open.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern int ic_init(short port, int baud);

        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short ic_exit(int icdev);

        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short dv_beep(int icdev, short time);

        /// <summary>
        /// Callers pass 16 raw bytes and a 32-byte buffer, so each byte becomes two ASCII hex
        /// characters.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true)]
        public static extern short hex_asc([MarshalAs(UnmanagedType.LPArray)] byte[] hex, [MarshalAs(UnmanagedType.LPArray)] byte[] asc, int length);

        /// <summary>
        /// Packs ASCII hex text into bytes: 32 characters give a 16-byte block, and 6 characters
        /// give a 3-byte security code.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short asc_hex([MarshalAs(UnmanagedType.LPArray)] byte[] asc, [MarshalAs(UnmanagedType.LPArray)] byte[] hex, int length);


        /// <summary>
        /// Presents a security code to the card; the code here treats any nonzero result as a
        /// failed check.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern short csc_4442(int icdev, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] p_string);

        /// <summary>
        /// Writes a new security code to the card; nonzero is treated as failure.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short wsc_4442(int icdev, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] p_string);

        /// <summary>
        /// Writes len bytes starting at a byte offset; 0 is success and -129 is treated by
        /// WriteCard as a locked card.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short swr_4442(int icdev, short offset, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] w_string);

        /// <summary>
        /// Reads len bytes starting at a byte offset into r_string; 0 is success.
        /// </summary>
        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short srd_4442(int icdev, short offset, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] r_string);

        [DllImport("Mwic_32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern short prd_4442(int icdev, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] r_string);

        /// <summary>
        /// -1 means no device is open; Close restores it, and the polling loop stops once it sees a
        /// negative value.
        /// </summary>
        private int _icdev = -1;          //通讯设备标识符
        /// <summary>
        /// The block address used by ReadCard and WriteCard is _sector * 64 + _block * 16; for
        /// example, sector 2 and block 0 give offset 128.
        /// </summary>
        private short _sector = 1;
        private short _block;
        /// <summary>
        /// Set by AuthCard, HexKey and ChangeCardKey when they fail, and not read in this class.
        /// </summary>
        private string _lastError = string.Empty;
        private ReadCardParam _param;

        public delegate void OnCardIdRecviceDefine(object param);
        /// <summary>
        /// Called on the polling thread with the 32-character hex text of the card's first 16
        /// bytes.
        /// </summary>
        public OnCardIdRecviceDefine OnCardIdRecviceBody { get; set; }

        /// <summary>
        /// Write-only; the stored value supplies port, baud, sector and the initial password to
        /// every operation.
        /// </summary>
        public override ReadCardParam ReadCardParam
        {
            set { _param = value; }
        }

        /// <summary>
        /// With thread set, polling starts on a pool thread at once and waits until
        /// ReadCardParam is assigned.
        /// </summary>
        public ICTouchCardUtil(bool thread = false)
        {
            if (thread)
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ScanReadCardBody), this);
        }


        /// <summary>
        /// miId holds the last reported content, so a card left on the reader is reported once. A
        /// failed read clears it, so the same card is reported again when it is presented a second
        /// time.
        /// </summary>
        public void ScanReadCardBody(object param)
        {
            string miId = string.Empty;
            while (_param == null)
                Thread.Sleep(500);
            _icdev = ic_init(_param.Port, _param.Baud);
            // If the device cannot be opened, polling ends for good and is never retried.
            if (_icdev < 0) return;

            while (true)
            {
                if (_icdev < 0) break;
                int st = 0;
                byte[] Snr = new byte[16];
                byte[] asciiNr = new byte[32];
                for (st = 0; st < 16; st++)
                    Snr[st] = 0;
                for (st = 0; st < 32; st++)
                    asciiNr[st] = 0;

                // Polling always reads offset 0, independent of the configured sector.
                if (srd_4442(_icdev, 0, 16, Snr) == 0)
                {
                    hex_asc(Snr, asciiNr, 16);
                    string recData = Encoding.ASCII.GetString(asciiNr);
                    // For example, two reads in a row with the same text raise one beep and one
                    // callback, not two.
                    if (!miId.Equals(recData))
                    {
                        dv_beep(_icdev, 10);
                        OnCardIdRecviceBody(recData);
                        miId = recData;
                    }
                }
                else
                {
                    miId = string.Empty;
                }
                Thread.Sleep(500);
            }
        }


        public override ReadCardDiviceType ReadCardDiviceType
        {
            get { return ReadCardDiviceType.TouchIC; }
        }

        /// <summary>
        /// This reader gives no numeric card ID, so the call always reports failure.
        /// </summary>
        public override bool ReadCardId(ref ulong cardId)
        {
            return false;
        }

        /// <summary>
        /// Can be called repeatedly; only an open handle is released, and the handle then returns
        /// to -1.
        /// </summary>
        public override void Close()
        {
            if (_icdev >= 0)
            {
                ic_exit(_icdev);
                _icdev = -1;
            }
        }

        /// <summary>
        /// Only MemberNumber moves the address; other types keep the earlier values, which start at
        /// sector 1, block 0.
        /// </summary>
        private void SetSectorAndBlock(CardDataType dataType)
        {
            var sector = _param.OperateSector;

            if (dataType == CardDataType.MemberNumber)
            {
                _sector = sector;
                _block = 0;
            }
        }

        /// <summary>
        /// Reading needs no security code check, so no password is verified. The id of the first
        /// dictionary key is returned, or 0 for an empty dictionary. Other data types return 999
        /// without touching the device, and any open or read failure throws.
        /// </summary>
        public override int ReadCard(ref string data, Dictionary<int, string> pwds, CardDataType dataType)
        {
            if (dataType != CardDataType.MemberNumber)
                return 999;

            // Up to two password entries are accepted; three or more throw before the device is
            // opened.
            if (pwds.Keys.Count > 2)
                throw new MessageException("只支持单密码！");

            SetSectorAndBlock(dataType);
            _icdev = ic_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                int pwd = pwds.Keys.FirstOrDefault();

                int st = 0;
                byte[] Snr = new byte[16];
                byte[] asciiNr = new byte[32];

                for (st = 0; st < 16; st++)
                    Snr[st] = 0;
                for (st = 0; st < 32; st++)
                    asciiNr[st] = 0;

                // With OperateSector 1 this reads 16 bytes from offset 64.
                short crs = srd_4442(_icdev, (short)(_sector * 64 + _block * 16), 16, Snr);
                if (crs == 0)
                {
                    hex_asc(Snr, asciiNr, 16);
                    data = Encoding.ASCII.GetString(asciiNr);
                    dv_beep(_icdev, 10);
                    Close();
                    return pwd;
                }
                Close();
            }
            throw new MessageException("读卡失败!");
        }

        /// <summary>
        /// Each password is tried in dictionary order until the card accepts one. If the matching
        /// key is not the first key, the card's code is changed to the first key's password before
        /// the write. The encoder output must be 32 hex characters, which become the 16-byte block.
        /// </summary>
        public override int WriteCard(string data, Dictionary<int, string> pwds, DataEncoderDefine DataEncoderCallback, object context, CardDataType dataType)
        {
            if (dataType != CardDataType.MemberNumber)
                return 999;

            if (pwds.Keys.Count > 2)
                throw new MessageException("只支持单密码！");

            SetSectorAndBlock(dataType);
            _icdev = ic_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                int rightpwd = 0;
                foreach (var key in pwds.Keys)
                {
                    if (AuthCard(pwds[key]))
                    {
                        rightpwd = key;
                        break;
                    }
                }

                // A key of 0 or below counts as no match, even if its password was accepted.
                if (rightpwd <= 0)
                {
                    Close();
                    throw new MessageException("写卡密码错误！");
                }

                // Example: with keys 5 then 3, if the card accepts key 3's password, its code is
                // changed to key 5's password and 5 is returned.
                int pwdId = pwds.Keys.FirstOrDefault();
                if (rightpwd != pwdId)
                {
                    rightpwd = pwdId;
                    if (!ChangeCardKey(pwds[rightpwd]))
                    {
                        Close();
                        throw new MessageException("写卡改卡密码失败！");
                    }
                }

                // The encoder receives the id of the password now on the card, so it can depend on
                // which key is current.
                var headData = DataEncoderCallback(data, rightpwd, context);

                if (headData.Length != 32)
                {
                    Close();
                    throw new MessageException(string.Format("写卡数据长度不等于32！当前长度：{0}", headData.Length));
                }

                int st;
                // The loop stops at the first character that is not hex, so st reaches the length
                // only when every character is hex.
                for (st = 0; st < headData.Length; st++)
                {
                    if ((headData[st] < '0' || headData[st] > '9') &&
                        (headData[st] < 'a' || headData[st] > 'f') &&
                        (headData[st] < 'A' || headData[st] > 'F'))
                        break;
                }
                if (st != headData.Length)
                {
                    Close();
                    throw new MessageException("写卡数据必须为十六进制数！");
                }
                byte[] Snr = new byte[16];

                asc_hex(Encoding.ASCII.GetBytes(headData), Snr, 16);
                // Any nonzero result other than -129 falls through to the general write failure.
                short crs = swr_4442(_icdev, (short)(_sector * 64 + _block * 16), 16, Snr);
                if (crs == 0)
                {
                    dv_beep(_icdev, 10);
                    Close();
                    return rightpwd;
                }
                else if (crs == -129)
                {
                    Close();
                    throw new MessageException("此卡已被锁死，请换新卡！");
                }
                Close();
            }

            throw new MessageException("写卡失败！");
        }

        /// <summary>
        /// Authenticates with any of the given passwords, then sets the card's code to InitPwd and
        /// returns the key that matched. dataType only affects the address, and the address is not
        /// used here.
        /// </summary>
        public override int ResetPwd(Dictionary<int, string> pwds, CardDataType dataType)
        {
            SetSectorAndBlock(dataType);
            _icdev = ic_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                int rightpwd = 0;
                foreach (var key in pwds.Keys)
                {
                    if (AuthCard(pwds[key]))
                    {
                        rightpwd = key;
                        break;
                    }
                }

                if (rightpwd <= 0)
                {
                    Close();
                    throw new MessageException("复位卡密码错误！");
                }

                if (!ChangeCardKey(_param.InitPwd))
                {
                    Close();
                    throw new MessageException("复位改卡密码失败！");
                }


                Close();
                return rightpwd;
            }

            // 0 means the device could not be opened; a wrong password or a failed change throws
            // instead.
            return 0;
        }

        /// <summary>
        /// The key is passed through CutBLeftString(6) and must then be exactly six hex characters.
        /// asc_hex packs them into three bytes, so "12AB3C" becomes 0x12 0xAB 0x3C before they are
        /// presented to the card.
        /// </summary>
        private bool AuthCard(string keydata)
        {
            keydata = keydata.CutBLeftString(6);

            if (keydata.Length != 6)
            {
                _lastError = "密码长度不对！";
                return false;
            }
            int st;
            for (st = 0; st < keydata.Length; st++)
            {
                if ((keydata[st] < '0' || keydata[st] > '9') &&
                    (keydata[st] < 'a' || keydata[st] > 'f') &&
                    (keydata[st] < 'A' || keydata[st] > 'F'))
                    break;
            }
            if (st != keydata.Length)
            {
                _lastError = "密码必须为十六进制数！";
                return false;
            }

            // Four bytes are zeroed, but only the first three are filled and sent.
            byte[] key = new byte[3 + 1];
            for (st = 0; st < 4; st++)
                key[st] = 0;

            asc_hex(Encoding.ASCII.GetBytes(keydata), key, 3);
            if (csc_4442(_icdev, 3, key) != 0)
            {
                _lastError = "认证失败！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies the same length and hex checks as AuthCard, without CutBLeftString, and replaces
        /// the caller's array with a new packed three-byte key.
        /// </summary>
        private bool HexKey(ref byte[] key, string keydata)
        {
            if (keydata.Length != 6)
            {
                _lastError = "密码长度不对！";
                return false;
            }
            int st;
            for (st = 0; st < keydata.Length; st++)
            {
                if ((keydata[st] < '0' || keydata[st] > '9') &&
                    (keydata[st] < 'a' || keydata[st] > 'f') &&
                    (keydata[st] < 'A' || keydata[st] > 'F'))
                    break;
            }
            if (st != keydata.Length)
            {
                _lastError = "密码必须为十六进制数！";
                return false;
            }

            key = new byte[3 + 1];
            for (st = 0; st < 4; st++)
                key[st] = 0;

            asc_hex(Encoding.ASCII.GetBytes(keydata), key, 3);

            return true;
        }


        /// <summary>
        /// Both callers run this only after AuthCard has succeeded on the same open handle. The new
        /// code goes through the same CutBLeftString(6) and hex rules as the check.
        /// </summary>
        private bool ChangeCardKey(string keydata)
        {
            keydata = keydata.CutBLeftString(6);
            byte[] key = new byte[3 + 1];
            if (!HexKey(ref key, keydata))
                return false;


            if (wsc_4442(_icdev, 3, key) != 0)
            {
                _lastError = "更换卡密码失败！";
                return false;
            }
            return true;
        }
    }
}
