/*
 * Drives a contactless card reader through native reader functions. It reads the card serial
 * number, and it reads, writes or re-keys one 16-byte block of a card sector. Each public
 * operation opens the reader from _param's port and baud, selects the card with SeekCard, tries
 * the supplied passwords with AuthCard, and does its work. On each exit it closes the device
 * handle before returning or throwing. SetSectorAndBlock has to run before authentication, because
 * _sector selects the key sector and _sector*4+_block is the block address. A thread-pool thread
 * can optionally poll for cards and report each serial number through OnCardIdRecviceBody.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace DALLALIN.RMS.Infrastructure
{
    public class ICCardUtil : ReadCardBase
    {
        /// <summary>
        /// _icdev is the handle returned by rf_init, and -1 means closed; Close and the scan loop
        /// both test for a negative value. _block is the block index within _sector.
        /// </summary>
        private int _icdev = -1, _block;
        /// <summary>
        /// Stays 1 until SetSectorAndBlock assigns a sector.
        /// </summary>
        private short _sector = 1;
        /// <summary>
        /// Holds the message of the last failing step in SeekCard, AuthCard, HexKey or
        /// ChangeCardKey.
        /// </summary>
        private string _lastError = string.Empty;
        /// <summary>
        /// Must be set through ReadCardParam before any read, write or reset, because those methods
        /// dereference it without a null check.
        /// </summary>
        private ReadCardParam _param;
        /************国际通用类函数调用声明****************/
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int32 rf_init(Int32 port, Int32 baud);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_exit(Int32 icdev);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_beep(Int32 icdev, Int32 _Msec);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_card(Int32 icdev, Byte _Mode, ref UInt64 _Snr);

        /******射频卡读写函数调用声明********************************/
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern Int16 hex_a([MarshalAs(UnmanagedType.LPArray)] Byte[] hex, [MarshalAs(UnmanagedType.LPArray)] Byte[] asc, Int32 length);
        /// <summary>
        /// hex_a expands bytes into ASCII hex characters, and a_hex packs ASCII hex back into
        /// bytes. As called below, length is the byte count for hex_a (16 bytes → 32 chars) and the
        /// character count for a_hex (32 chars → 16 bytes, 12 chars → 6 bytes).
        /// </summary>
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern Int16 a_hex([MarshalAs(UnmanagedType.LPArray)] Byte[] asc, [MarshalAs(UnmanagedType.LPArray)] Byte[] hex, Int32 length);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_read(Int32 icdev, Int16 _Adr, [MarshalAs(UnmanagedType.LPArray)] Byte[] _Data);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_write(Int32 icdev, Int16 _Adr, [MarshalAs(UnmanagedType.LPArray)] Byte[] _Data);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_reset(Int32 icdev, Int16 _Msec);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_request(Int32 icdev, Int32 _Mode, ref UInt64 TagType);
        /// <summary>
        /// The serial number produced by anticollision is passed straight to rf_select in SeekCard.
        /// </summary>
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Int16 rf_anticoll(Int32 icdev, Int32 bcnt, out UInt32 snr);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Int16 rf_select(Int32 icdev, UInt32 snr, out Byte size);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_load_key(Int32 icdev, Int32 _Mode, Int16 _SecNr, [MarshalAs(UnmanagedType.LPArray)] Byte[] _NKey);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_authentication(Int32 icdev, Int32 _Mode, Int16 _SecNr);
        [DllImport("mwrf32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int16 rf_changeb3(Int32 icdev, Int16 _SecNr, [MarshalAs(UnmanagedType.LPArray)] Byte[] _KeyA, Int16 _B0, Int16 _B1, Int16 _B2, Int16 _B3, Int16 _Bk, [MarshalAs(UnmanagedType.LPArray)] Byte[] _KeyB);
        
        /// <summary>
        /// 卡号接收返回函数
        /// </summary>
        /// <param name="param"></param>
        public delegate void OnCardIdRecviceDefine(object param);
        /// <summary>
        /// 卡号接收返回函数
        /// </summary>
        public OnCardIdRecviceDefine OnCardIdRecviceBody
        {
            // Receives the serial number as a boxed UInt64. It must be assigned before the scan
            // loop sees a card, or Invoke throws NullReferenceException.
            get;
            set;
        }

        /// <summary>
        /// 读卡器参数
        /// </summary>
        public override ReadCardParam ReadCardParam { set { _param = value; } }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="thread">线程控制</param>
        public ICCardUtil(bool thread = false)
        {
            // The scan loop is queued at once, even if ReadCardParam has not yet been set.
            if (thread)
                ThreadPool.QueueUserWorkItem(new WaitCallback(ScanReadCardBody), this);
        }

        /// <summary>
        /// 扫卡体
        /// </summary>
        /// <param name="param">附加参数</param>
        public void ScanReadCardBody(object param)
        {
            // This loop runs on a thread-pool thread, and it waits until _param has been set
            // through ReadCardParam. Close() sets _icdev to -1, and that is what ends the loop.
            while (_param == null)
                Thread.Sleep(500);
            // If rf_init fails, the thread simply ends, with no retry.
            _icdev = rf_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                while (true)
                {
                    if (_icdev < 0)
                        break;

                    UInt64 cardId = 0;
                    // cardId stays 0 when no card answers, so zero is the "no card" signal.
                    rf_card(_icdev, 0, ref cardId);
                    if (cardId != 0)
                    {
                        rf_beep(_icdev, 10);
                        // The callback runs on the pool thread, not on a UI thread.
                        OnCardIdRecviceBody.Invoke(cardId);
                    }
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// 刷卡器类型
        /// </summary>
        public override ReadCardDiviceType ReadCardDiviceType { get { return ReadCardDiviceType.IC; } }

        /// <summary>
        /// 读取卡内ID
        /// </summary>
        /// <param name="cardId">卡内唯一码</param>
        /// <returns>操作结果</returns>
        public override bool ReadCardId(ref UInt64 cardId)
        {
            // Opens its own handle and stores it in _icdev, the same field the scan loop polls.
            _icdev = rf_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                if (!SeekCard())//寻卡
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("读卡ID寻卡失败！");
                }

                // Uses mode 1 here, where the scan loop uses mode 0.
                rf_card(_icdev, 1, ref cardId);

                // Never returns false: each path without a card ID closes the device and throws
                // MessageException.
                if (cardId != 0)
                {
                    rf_beep(_icdev, 10);
                    Close();
                    return true;
                }
                Close();
            }
            throw new Evt.Framework.Common.MessageException("读卡ID失败!");
        }

        /// <summary>
        /// 关闭卡连接
        /// </summary>
        public override void Close()
        {
            // The guard lets Close be called repeatedly, and resetting to -1 is what later calls
            // and the scan loop check.
            if (_icdev >= 0)
            {
                rf_exit(_icdev);
                _icdev = -1;
            }
        }

        /// <summary>
        /// 根据数据类型设置扇区与块
        /// </summary>
        /// <param name="dataType"></param>
        private void SetSectorAndBlock(CardDataType dataType)
        {
            // Any other dataType leaves _sector and _block as they were.
            switch (dataType)
            {
                case CardDataType.Prefix://厂商标识
                    // Prefix is in block 0 of the sector after OperateSector, while the other
                    // three types share OperateSector. With OperateSector 2, the addresses are
                    // Prefix 3*4+0=12, MemberNumber 9, Money 8 and PresentMoney 10.
                    _sector = (short)(_param.OperateSector + 1);//厂商标识扇区
                    _block = 0;//厂商标识块
                    break;
                case CardDataType.MemberNumber://会员号码
                    _sector = _param.OperateSector;//会员号码扇区
                    _block = 1;//会员号码块
                    break;
                case CardDataType.Money://卡总金额
                    _sector = _param.OperateSector;//会员号码扇区
                    _block = 0;//卡总金额块
                    break;
                case CardDataType.PresentMoney://赠送有效
                    _sector = _param.OperateSector;//会员号码扇区
                    _block = 2;//赠送块
                    break;
            }
        }

        /// <summary>
        /// 读取卡数据
        /// </summary>
        /// <param name="data">卡数据</param>
        /// <param name="pwds">卡密码</param>
        /// <param name="dataType">操作数据类型</param>
        /// <returns>操作结果</returns>
        public override int ReadCard(ref string data, Dictionary<int, string> pwds, CardDataType dataType)
        {
            // Must come before AuthCard, which loads and checks the key for _sector.
            SetSectorAndBlock(dataType);

            _icdev = rf_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                if (!SeekCard())//寻卡
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("读卡寻卡失败！");
                }

                int pwdFlag = 0;
                // Keys are tried in the dictionary's enumeration order, and the key of the first
                // password that authenticates becomes pwdFlag. After a failed attempt, SeekCard
                // re-runs request, anticollision and select before the next password.
                foreach (int pt in pwds.Keys)
                {
                    if (AuthCard(pwds[pt]))
                    {
                        pwdFlag = pt;
                        break;
                    }
                    else
                        SeekCard();
                }

                // A dictionary key of zero or less can never signal success, so an empty
                // dictionary, or a match on a non-positive key, ends in this exception.
                if (pwdFlag <= 0)
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("读卡密码错误！");
                }

                int i = 0;

                //读取信息
                Byte[] Input = new Byte[16];
                Byte[] Output = new Byte[32];

                //清空数组
                for (i = 0; i < 16; i++)
                {
                    Input[i] = 0;
                }
                for (i = 0; i < 32; i++)
                {
                    Output[i] = 0;
                }

                // Block address = sector*4 + block. For example, sector 2, block 1 reads block 9.
                if (rf_read(_icdev, (Int16)(_sector * 4 + _block), Input) == 0)
                {
                    // 16 bytes become 32 hex characters, so data is always 32 characters long on
                    // success.
                    hex_a(Input, Output, 16);

                    data = Encoding.ASCII.GetString(Output);
                    // Only prefix and member-number reads beep.
                    if (dataType == CardDataType.Prefix || dataType == CardDataType.MemberNumber)
                        rf_beep(_icdev, 10);

                    Close();
                    // Returns the dictionary key of the password that authenticated.
                    return pwdFlag;
                }
                Close();
            }
            throw new Evt.Framework.Common.MessageException("读卡失败！");
        }

        /// <summary>
        /// 写卡
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="pwds">卡密码</param>
        /// <param name="DataEncoderCallback">数据转换方法</param>
        /// <param name="context">方法参数</param>
        /// <param name="dataType">卡数据类型</param>
        /// <returns>操作结果</returns>
        public override int WriteCard(string data, Dictionary<int, string> pwds, DataEncoderDefine DataEncoderCallback, object context, CardDataType dataType)
        {
            SetSectorAndBlock(dataType);

            _icdev = rf_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                if (!SeekCard())//寻卡
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("写卡寻卡失败！");
                }

                int pwdFlag = 0;
                foreach (int pt in pwds.Keys)
                {
                    if (AuthCard(pwds[pt]))
                    {
                        pwdFlag = pt;
                        break;
                    }
                    else
                        SeekCard();
                }

                if (pwdFlag <= 0)
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("写卡密码错误！");
                }

                // If the matching password is not the first dictionary entry, the sector is
                // re-keyed to the first entry's password, and that key becomes pwdFlag for
                // encoding and for the return value.
                if (pwdFlag != pwds.Keys.FirstOrDefault())
                {
                    pwdFlag = pwds.Keys.FirstOrDefault();
                    if (!ChangeCardKey(pwds[pwdFlag]))
                    {
                        Close();
                        throw new Evt.Framework.Common.MessageException("写卡改卡密码失败！");
                    }
                }

                // The callback sees the final pwdFlag and must return exactly 32 hex characters,
                // which pack into one 16-byte block.
                data = DataEncoderCallback(data, pwdFlag, context);

                if (data.Length != 32)
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException(string.Format("写卡数据长度不等于32！当前长度：{0}", data.Length));
                }

                int i = 0;

                for (i = 0; i < data.Length; i++)
                {
                    // The loop stops at the first non-hex character, so i equals the length only
                    // when every character is hex. For example, "00A1Z..." stops at i=4.
                    if ((data[i] >= '0' && data[i] <= '9') || (data[i] >= 'a' && data[i] <= 'f') || (data[i] >= 'A' && data[i] <= 'F'))
                    {

                    }
                    else
                        break;
                }

                if (i != data.Length)
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("写卡数据必须为十六进制数！");
                }

                //写卡
                Byte[] Input = new Byte[16];
                Byte[] Output = new Byte[32];

                // Packs the 32 hex characters into the 16 bytes of Input; Output is not used in
                // this method.
                a_hex(Encoding.ASCII.GetBytes(data), Input, 32);

                if (rf_write(_icdev, (Int16)(_sector * 4 + _block), Input) == 0)
                {
                    // Only member-number writes beep.
                    if (dataType == CardDataType.MemberNumber)
                        rf_beep(_icdev, 10);

                    Close();
                    return pwdFlag;
                }
                Close();
            }
            throw new Evt.Framework.Common.MessageException("写卡失败！");
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="pwds">卡密码</param>
        /// <param name="dataType">卡数据类型</param>
        /// <returns></returns>
        public override int ResetPwd(Dictionary<int, string> pwds, CardDataType dataType)
        {
            SetSectorAndBlock(dataType);

            _icdev = rf_init(_param.Port, _param.Baud);
            if (_icdev >= 0)
            {
                if (!SeekCard())//寻卡
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("复位寻卡失败！");
                }


                int pwdFlag = 0;
                foreach (int pt in pwds.Keys)
                {
                    if (AuthCard(pwds[pt]))
                    {
                        pwdFlag = pt;
                        break;
                    }
                    else
                        SeekCard();
                }

                if (pwdFlag <= 0)
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("复位密码错误！");
                }


                // Sets the sector key back to _param.InitPwd, whichever password matched.
                if (!ChangeCardKey(_param.InitPwd))//更换密码
                {
                    Close();
                    throw new Evt.Framework.Common.MessageException("复位改卡密码失败！");
                }

                Close();
                return pwdFlag;
            }
            // Unlike the read and write operations, a failed rf_init here returns 0 instead of
            // throwing.
            return 0;
        }

        /// <summary>
        /// 寻卡身份认证
        /// </summary>
        /// <returns>操作结果</returns>
        private bool SeekCard()
        {
            // Resets the reader, then runs request, anticollision and select in that order. Any
            // nonzero status records a message and stops the sequence.
            rf_reset(_icdev, 5);
            //寻卡（射频卡） 
            UInt64 TagType = 0;
            if (0 != rf_request(_icdev, 1, ref TagType))
            {
                _lastError = "寻卡失败!";
                return false;
            }

            //防冲突（射频卡） 
            UInt32 SNR = 0;
            if (0 != rf_anticoll(_icdev, 0, out SNR))
            {
                _lastError = "防冲突失败!";
                return false;
            }

            //选卡，返回卡容量（射频卡） 
            byte size;
            if (0 != rf_select(_icdev, SNR, out size))
            {
                _lastError = "选卡失败!";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 认证密码
        /// </summary>
        /// <param name="keydata">密码</param>
        /// <returns>操作结果</returns>
        private bool AuthCard(string keydata)
        {
            // A key must be exactly 12 hex characters, which pack into 6 bytes.
            if (keydata.Length != 12)
            {
                _lastError = "密码长度不对！";
                return false;
            }
            int i = 0;
            for (i = 0; i < keydata.Length; i++)
            {
                if ((keydata[i] >= '0' && keydata[i] <= '9') || (keydata[i] >= 'a' && keydata[i] <= 'f') || (keydata[i] >= 'A' && keydata[i] <= 'F'))
                {

                }
                else
                    break;
            }

            if (i != keydata.Length)
            {
                _lastError = "密码必须为十六进制数！";
                return false;
            }

            // Only the first 6 bytes receive key data; the seventh stays 0.
            Byte[] key = new Byte[7];
            //清空数组
            for (i = 0; i < 7; i++)
            {
                key[i] = 0;
            }

            //装载密匙 

            a_hex(System.Text.Encoding.ASCII.GetBytes(keydata), key, 12);// change ascii string to hex data

            // Mode 0 is used for both loading and authenticating, and both calls target _sector,
            // so the key is checked against the sector chosen by SetSectorAndBlock.
            if (0 != rf_load_key(_icdev, 0, _sector, key))
            {
                _lastError = "装载密码失败！";
                return false;
            }

            //认证密匙 
            if (0 != rf_authentication(_icdev, 0, _sector))
            {
                _lastError = "认证失败！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 字符串转十六进制数
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keydata"></param>
        /// <returns></returns>
        private bool HexKey(ref Byte[] key, string keydata)
        {
            // Applies the same length and hex checks as AuthCard, then replaces the caller's array
            // with a fresh 7-byte buffer holding the packed key.
            if (keydata.Length != 12)
            {
                _lastError = "密码长度不对！";
                return false;
            }
            int i = 0;
            for (i = 0; i < keydata.Length; i++)
            {
                if ((keydata[i] >= '0' && keydata[i] <= '9') || (keydata[i] >= 'a' && keydata[i] <= 'f') || (keydata[i] >= 'A' && keydata[i] <= 'F'))
                {

                }
                else
                    break;
            }

            if (i != keydata.Length)
            {
                _lastError = "密码必须为十六进制数！";
                return false;
            }

            key = new Byte[7];
            //清空数组
            for (i = 0; i < 7; i++)
            {
                key[i] = 0;
            }

            a_hex(System.Text.Encoding.ASCII.GetBytes(keydata), key, 12);// change ascii string to hex data
            return true;
        }


        /// <summary>
        /// 修改卡密码
        /// </summary>
        /// <param name="keydata">修改后的密码</param>
        /// <returns>操作结果</returns>
        private bool ChangeCardKey(string keydata)
        {
            // Both callers invoke this only after AuthCard has succeeded on the same _sector
            // during the same open session.
            Byte[] content = new Byte[7];
            if (!HexKey(ref content, keydata))
                return false;

            Byte[] oldpass = new Byte[7];
            if (!HexKey(ref oldpass, _param.InitPwd))
                return false;

            //更改密码
            if (0 != rf_changeb3(_icdev, _sector, content, 0, 0, 0, 0, 0, oldpass))
            {
                _lastError = "更换卡密码失败！";
                return false;
            }

            return true;
        }
    }
}
