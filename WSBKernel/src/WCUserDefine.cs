/*
 * Describes a user-defined field: its field ID, name, key, temporary flag and usage kind.
 * CheckValidate requires a non-empty name, and for UD_CROP and UD_OWN also a non-empty key.
 * Update(WCUserDefine) applies those rules and throws on failure, while the string overload of
 * Update assigns without checking. ToString shows the name, or falls back to a field name from the
 * global display card, which needs XGlobalStorage.SetGlobalX to have run first.
 */
using System;

namespace WSBKernel
{
	public class WCUserDefine
	{
		public WCFieldID FieldID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string Key
		{
			get;
			set;
		}

		public bool IsTemp
		{
			get;
			set;
		}

		public WCUDUserfor UserFor
		{
			get;
			set;
		}

		public bool IsValidate()
		{
			if (Name != null && Name.Length > 0)
			{
				return true;
			}
			return false;
		}

		public WCUserDefine()
		{
			IsTemp = false;
		}

		/// <summary>
		/// The name check comes first, so an empty name reports VUFNAMEEMPTY even when the key is
		/// also empty. UD_UNRECOG and any unlisted value need only a name.
		/// </summary>
		public static ValidateUsefor CheckValidate(string strName, string strKey, WCUDUserfor usfor)
		{
			if (strName != null && strName.Length > 0)
			{
				switch (usfor)
				{
				case WCUDUserfor.UD_CROP:
				case WCUDUserfor.UD_OWN:
					if (strKey == null || strKey.Length == 0)
					{
						return ValidateUsefor.VUFKEYEMPTY;
					}
					break;
				case WCUDUserfor.UD_UNRECOG:
					break;
				}
			}
			else
			{
				return ValidateUsefor.VUFNAMEEMPTY;
			}
			return ValidateUsefor.VUFSUCCESS;
		}

		/// <summary>
		/// IsTemp is not copied, so the clone always starts with IsTemp false.
		/// </summary>
		public WCUserDefine Clone()
		{
			WCUserDefine wCUserDefine = new WCUserDefine();
			wCUserDefine.FieldID = FieldID;
			wCUserDefine.Name = Name;
			wCUserDefine.UserFor = UserFor;
			wCUserDefine.Key = Key;
			return wCUserDefine;
		}

		public void Update(WCUserDefine other)
		{
			if (CheckValidate(other.Name, other.Key, other.UserFor) == ValidateUsefor.VUFSUCCESS)
			{
				FieldID = other.FieldID;
				Name = other.Name;
				UserFor = other.UserFor;
				Key = other.Key;
				return;
			}
			throw new Exception("not validate update fail");
		}

		public override string ToString()
		{
			if (IsValidate())
			{
				return Name;
			}
			if (IsTemp)
			{
				// The second argument to FieldName is false for temporary entries and true
				// otherwise.
				return XGlobalStorage.GetGlobalX().DisplayCard.FieldName(FieldID, false);
			}
			return XGlobalStorage.GetGlobalX().DisplayCard.FieldName(FieldID, true);
		}

		public void Update(string strName, string strKey, WCUDUserfor userfor)
		{
			Key = strKey;
			Name = strName;
			UserFor = userfor;
		}
	}
}
