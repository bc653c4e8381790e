/*
 * Holds one address field: an optional bounding rectangle, a card side, a field identifier and the
 * street, city, state, zip and country parts inherited from WXAddressObject. It converts this to
 * and from two stored forms. The first is .NET ISerializable, where GetObjectData and the
 * serialization constructor must use the same key names. The second is a hex string:
 * GetSerialString sizes a byte buffer, writes a six-byte header and a run of type-length-value
 * records, then hex-encodes it. RestorefromSerialString checks that header and dispatches each
 * record on its SERIALTYPE code. Both byte forms use BitConverter's machine byte order, so the
 * writer and reader must run with the same endianness.
 */
using System;
using System.Text;
using WSBKernel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Drawing;

namespace WSBKernel
{
    /// <summary>
    /// Binary .NET serialization goes through the custom GetObjectData and the (SerializationInfo,
    /// StreamingContext) constructor below, not through automatic field copying.
    /// </summary>
    [Serializable]
    public class WSBinField : WXAddressObject, ISerializable
    {
        /// <summary>
        /// Null means no rectangle. GetSerialString then leaves out the rectangle record, and
        /// ToDetailString leaves out the "Rect=" text.
        /// </summary>
        WSRect m_rect = null;
        /// <summary>
        /// Starts as CS_NOLINK, the same value ClearRect puts back.
        /// </summary>
        CARDSIDE m_cardSide = CARDSIDE.CS_NOLINK;     
                      
        public WSBinField()
        {
        }
        /// <summary>
        /// Writes every persisted member under a fixed key. Each key must match a GetValue call in
        /// the serialization constructor, or deserialization fails for that key.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            info.AddValue("m_rect", m_rect);
            info.AddValue("WCID", WCID);
            info.AddValue("m_cardSide", m_cardSide);
            info.AddValue("Street", Street);
            info.AddValue("city", city);
            info.AddValue("state", state);
            info.AddValue("zip", zip);

            info.AddValue("Fmt", Fmt);
            info.AddValue("m_RegCharset", m_RegCharset);
            info.AddValue("strCountry", strCountry);
            info.AddValue("strCountryCode", strCountryCode);
            
        }

        /// <summary>
        /// Reads back the keys that GetObjectData wrote and casts each value to its field type.
        /// GetValue throws if a key is absent, so both methods must change together.
        /// </summary>
        public WSBinField(SerializationInfo info, StreamingContext ctxt)
        {
            m_rect = (WSRect)info.GetValue("m_rect", typeof(WSRect));
            WCID = (ulong)info.GetValue("WCID", typeof(ulong));
            m_cardSide = (CARDSIDE)info.GetValue("m_cardSide", typeof(CARDSIDE));
            Street = (string)info.GetValue("Street", typeof(string));
            city = (string)info.GetValue("city", typeof(string));
            state = (string)info.GetValue("state", typeof(string));
            zip = (string)info.GetValue("zip", typeof(string));

            strCountry = (string)info.GetValue("strCountry", typeof(string));
            strCountryCode = (string)info.GetValue("strCountryCode", typeof(string));

            m_RegCharset = (WRECOG_CharSet)info.GetValue("m_RegCharset", typeof(WRECOG_CharSet));
            Fmt = (ADDR_FMT)info.GetValue("Fmt", typeof(ADDR_FMT));            
        }
        /// <summary>
        /// Parses text made by GetSerialString. It returns false for null or empty text, an odd
        /// length, a wrong header marker or a record index other than 1. Records only overwrite the
        /// members they carry, so members absent from the string keep their earlier values.
        /// </summary>
        public bool RestorefromSerialString(string strSerial)//从字符串转换
        {
            if(String.IsNullOrEmpty(strSerial))
                return false;
            // Each byte is two hex digits, so an odd length cannot be decoded. For example, 16
            // characters give byLen = 8 bytes.
            if (strSerial.Length % 2 != 0)
                return false;
            Int32 byLen = strSerial.Length / 2;
            Byte[] byBuf = new Byte[byLen];
            for (Int32 i = 0; i < byLen; i++)
            {
                // Convert.ToByte with base 16 throws a FormatException on any non-hex pair; it
                // does not return false.
                byBuf[i] = Convert.ToByte(strSerial.Substring(i*2,2), 16);
            }
            

            Int32 position = 0;

            // The two-byte marker must equal the constant GetSerialString writes at offset 0.
            UInt16 _version = (UInt16)BitConverter.ToInt16(byBuf, position);
            position += sizeof(UInt16);
            if (_version != 0xADDA)
                return false;

            // Only the byte at offset 2 is read, but the position still moves past the whole
            // four-byte field, to offset 6.
            UInt32 _persionIdx = Convert.ToUInt32(byBuf[position]);
            position += sizeof(UInt32);
            if (_persionIdx != 1)
                return false;


            // Each record is a UInt16 type, a UInt16 byte length and then the payload. A record
            // cut short makes BitConverter or GetString throw, rather than making the method
            // return false.
            while(position < byLen)
            {   
                SERIALTYPE stType = (SERIALTYPE ) BitConverter.ToUInt16(byBuf, position);
                position += sizeof(UInt16);
                switch (stType)
                {
                    case SERIALTYPE.ST_RECT:
                    {
                        // The existing rectangle object is reused if there is one. A new one is
                        // created only when the field was null.
                        if(m_rect == null)
                            m_rect = new WSRect();
                        // The fixed-size records (rectangle, WCID, card side, format, charset)
                        // read their length but advance by the size of their own type. For
                        // example, the rectangle always consumes 4 × 4 = 16 bytes.
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);                        
                        m_rect.left = (Int32)BitConverter.ToUInt32(byBuf, position);
                        position += sizeof(UInt32);
                        m_rect.right = (Int32)BitConverter.ToUInt32(byBuf, position);
                        position += sizeof(UInt32);
                        m_rect.top = (Int32)BitConverter.ToUInt32(byBuf, position);
                        position += sizeof(UInt32);
                        m_rect.bottom = (Int32)BitConverter.ToUInt32(byBuf, position);
                        position += sizeof(UInt32);
                    }
                    break;
                    case SERIALTYPE.ST_WCID:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        WCID = BitConverter.ToUInt64(byBuf, position);
                        position += sizeof(UInt64);
                    }
                    break;
                    case SERIALTYPE.ST_CARDSIDE:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);                       
                        
                        m_cardSide = (CARDSIDE)BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);
                    }
                    break;
                    case SERIALTYPE.ST_STREET:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);
                        // Strings are UTF-16 (Encoding.Unicode), and _fieldLength is a byte count.
                        // For example, "Ab" is stored with length 4.
                        Street = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                    break;
                    case SERIALTYPE.ST_CITY:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        city = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                    break;
                    case SERIALTYPE.ST_STATE:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        state = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                    break;
                    case SERIALTYPE.ST_ZIP:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        zip = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                    break;
                    case SERIALTYPE.ST_COUNTRYCODE:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        strCountryCode = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                    break;
                    case SERIALTYPE.ST_COUNTRY:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        strCountry = Encoding.Unicode.GetString(byBuf, position, _fieldLength);
                        position += _fieldLength;
                    }
                        break;
                    case SERIALTYPE.ST_FMT:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        Fmt = (ADDR_FMT)BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                    }
                    break;
                    case SERIALTYPE.ST_REGCHARET:
                    {
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                        m_RegCharset = (WRECOG_CharSet)BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);

                    }
                    break;
                    default:
                    {
                        // An unknown type code is skipped by its stated length, so later records
                        // can still be read.
                        UInt16 _fieldLength = BitConverter.ToUInt16(byBuf, position);
                        position += sizeof(UInt16);
                        position += _fieldLength;
                    }
                    break;
   
                   
                }                                                
            }
            return true;
        }
        /// <summary>
        /// Appends one string record at nTargetPos and advances it: a two-byte type, a two-byte
        /// UTF-16 byte count, then the bytes. Null or empty strings write nothing. The buffer must
        /// already have room, as sized by GetStringLength.
        /// </summary>
        public static void FillString(String strField, SERIALTYPE nType, ref Int32 nTargetPos, ref Byte[] byBuf)
        {
            if (!String.IsNullOrEmpty(strField))
            {
                UInt16 _count = (UInt16)Encoding.Unicode.GetByteCount(strField);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)nType), 0, byBuf, nTargetPos, sizeof(UInt16));
                nTargetPos += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes(_count), 0, byBuf, nTargetPos, sizeof(UInt16));
                nTargetPos += sizeof(UInt16);
                Buffer.BlockCopy(Encoding.Unicode.GetBytes(strField), 0, byBuf, nTargetPos,
                    Encoding.Unicode.GetByteCount(strField));

                nTargetPos += Encoding.Unicode.GetByteCount(strField);
            }    
        }
        /// <summary>
        /// Must agree with FillString. It returns 4 header bytes plus the UTF-16 byte count, or 0
        /// for null or empty. For example, "Ab" gives 2 × 2 + 4 = 8.
        /// </summary>
        public static Int32 GetStringLength(String strField)
        {
            if (!String.IsNullOrEmpty(strField))
            {
                return sizeof(UInt16) * 2 + Encoding.Unicode.GetByteCount(strField);
                 
            }
            return 0;
        }
        /// <summary>
        /// Builds the byte buffer in two passes. The first computes its exact size, and the second
        /// fills it record by record. Each byte is then emitted as two uppercase hex digits, so the
        /// result is twice the buffer's length.
        /// </summary>
        public String GetSerialString()//序列化
        {
            Byte[] u16FLAG = new Byte[6];
            u16FLAG[0] = 0xAD;
            u16FLAG[1] = 0xDA;
            Buffer.BlockCopy(BitConverter.GetBytes((UInt16)0xADDA), 0, u16FLAG, 0, sizeof(UInt16));

            // The record index 1 fills bytes 2 to 5. RestorefromSerialString rejects anything else
            // there.
            Buffer.BlockCopy(BitConverter.GetBytes((UInt32)1), 0, u16FLAG, 2, sizeof(UInt32));
           
            // The fixed part is 6 header bytes, plus the WCID record (4 + 8 = 12), plus three
            // two-byte value records of 6 bytes each (card side, format, charset): 6 + 12 + 18 =
            // 36. The rectangle adds 20 bytes when present.
            Int32 nPtr = sizeof(UInt16) + sizeof(UInt32) + (sizeof(UInt16) * 2 + sizeof(UInt64)) + (sizeof(UInt16) * 3) * 3;
            
            //计算总字节数
            if (m_rect != null)
            {
                nPtr += sizeof(UInt16) * 2 + sizeof(UInt32) * 4;
            }
            // Each string term must come from the same member that FillString writes below.
            // Otherwise the buffer size and the bytes written disagree.
            nPtr += GetStringLength(Street);
            nPtr += GetStringLength(city);
            nPtr += GetStringLength(state);
            nPtr += GetStringLength(zip);
            nPtr += GetStringLength(country);
            nPtr += GetStringLength(strCountryCode);

            Byte[] tempBuf = new Byte[nPtr];
            Int32 nZeroPtr = 0;
            Buffer.BlockCopy(u16FLAG, 0, tempBuf, nZeroPtr, 2 + 4);
            nZeroPtr += 6;
            if(m_rect != null)
            {
                // The literal type codes here (1, 2, 3, 8, 9) must equal the matching SERIALTYPE
                // values, which the reader switches on.
                UInt16 _wt = 1;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                // The rectangle payload is four 4-byte ints in the order left, right, top, bottom,
                // which is the same order the reader uses.
                _wt = 16;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));                
                nZeroPtr += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt32)m_rect.left), 0, tempBuf, nZeroPtr, sizeof(UInt32));
                nZeroPtr += sizeof(UInt32);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt32)m_rect.right), 0, tempBuf, nZeroPtr, sizeof(UInt32));
                nZeroPtr += sizeof(UInt32);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt32)m_rect.top), 0, tempBuf, nZeroPtr, sizeof(UInt32));
                nZeroPtr += sizeof(UInt32);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt32)m_rect.bottom), 0, tempBuf, nZeroPtr, sizeof(UInt32));
                nZeroPtr += sizeof(UInt32);
            }
            //TLF_WCID
            {
                UInt16 _wt = 2;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                _wt = 8;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes(WCID), 0, tempBuf, nZeroPtr, sizeof(UInt64));
                nZeroPtr += sizeof(UInt64);
            }
            {
                UInt16 _wt = 3;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                _wt = 2;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)m_cardSide), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
            }
            {
                UInt16 _wt = 8;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                _wt = 2;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)Fmt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
            }
            {
                UInt16 _wt = 9;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                _wt = 2;
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)_wt), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
                Buffer.BlockCopy(BitConverter.GetBytes((UInt16)m_RegCharset), 0, tempBuf, nZeroPtr, sizeof(UInt16));
                nZeroPtr += sizeof(UInt16);
            }

            // String records come after all the fixed records. The reader accepts records in any
            // order, because it dispatches on each type code.
            FillString(Street, SERIALTYPE.ST_STREET, ref nZeroPtr, ref tempBuf);
            
            FillString(city, SERIALTYPE.ST_CITY, ref nZeroPtr, ref tempBuf);

            FillString(state, SERIALTYPE.ST_STATE, ref nZeroPtr, ref tempBuf);

            FillString(zip, SERIALTYPE.ST_ZIP, ref nZeroPtr, ref tempBuf);

            FillString(country, SERIALTYPE.ST_COUNTRY, ref nZeroPtr, ref tempBuf);

            FillString(strCountryCode, SERIALTYPE.ST_COUNTRYCODE, ref nZeroPtr, ref tempBuf);
            
            String strOut = "";
            // For example, bytes 0x0A and 0xFF become "0AFF".
            foreach (Byte bySig in tempBuf)
            {
                strOut += String.Format("{0:X2}", bySig);
            }
            return strOut;
        }
        #region 属性
        public UInt64 WCID { get; set; } //修改信息的fieldID
        #endregion    

        
        
        #region 综合函数
        /// <summary>
        /// Drops the rectangle and also resets the side, so a cleared field carries neither.
        /// </summary>
        public void ClearRect()
        {
            
            m_rect = null;
            m_cardSide = CARDSIDE.CS_NOLINK;
        }
        public void AddCharByIdx(String strCand, WSRect rct)
        {
            WSChar pChar = new WSChar();
            pChar.m_rect = rct;
            pChar.m_strCand = strCand;
            

        }
        
        /// <summary>
        /// Casts WCID to WCFieldID and asks WSField for its category. It returns true only for the
        /// home, office or other address categories.
        /// </summary>
        public bool IsBelongAddress()
        {
            if ((WSField.GetCateID((WCFieldID)WCID) == WCFieldCateID.Home_Address)
    || (WSField.GetCateID((WCFieldID)WCID) == WCFieldCateID.Office_Address)
    || (WSField.GetCateID((WCFieldID)WCID) == WCFieldCateID.Other_Address))
                return true;
            return false;
        }
        public override String ToString()
        {
            return base.ToString();
        }
        /// <summary>
        /// Hides the base method, which it calls only when IsValidate() holds. "Side" and "ID" are
        /// always included, while "Rect=" appears only when a rectangle is set.
        /// </summary>
        public new String ToDetailString()
        {
            String strOut = "";

            if (Rectangle != null)
                strOut += "Rect=" + Rectangle.ToString();
            strOut += " Side =" + Side.ToString();
            strOut += " ID=" + WCID.ToString();
            if(IsValidate())
                strOut += " Address =" + base.ToDetailString();
            return strOut;
        }
        /// <summary>
        /// These codes are written into stored strings as UInt16 type tags, so changing an existing
        /// value breaks strings made earlier.
        /// </summary>
        public enum SERIALTYPE
        {            
            ST_NULL = 0,
            ST_RECT = 1,
            ST_WCID = 2,
            ST_CARDSIDE = 3,
            ST_STREET = 4,
            ST_CITY = 5,
            ST_STATE = 6,
            ST_ZIP = 7,
            ST_FMT = 8,
            ST_REGCHARET = 9,
            ST_COUNTRY = 10,
            ST_COUNTRYCODE = 11

        };
        #endregion
        #region rect
        /// <summary>
        /// Gives direct access to m_rect. Setting null removes the rectangle record from later
        /// serial strings.
        /// </summary>
        public WSRect Rectangle {
            get
            {
                return m_rect;
            } 
            set
            {
                m_rect = value;  
            }
        }
        #endregion
        #region CardSide
        /// <summary>
        /// Written and read as a UInt16 in record type 3 of the serial string.
        /// </summary>
        public CARDSIDE Side 
        {
            get 
            { 
                return m_cardSide; 
            }  
            set
            {
                m_cardSide = value;
            }
        }
        #endregion
    }
}
