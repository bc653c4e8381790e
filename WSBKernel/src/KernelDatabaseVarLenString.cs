/*
 * Defines two int-backed identifier enums, one for country codes and one for card fields and
 * related labels, categories and format names. Each comes with a static method that turns a member
 * name into its value. Both parsers return the enum's default value 0 instead of throwing: for
 * country codes 0 names no member, and for card fields it is NONE. Because the values are plain
 * integers, moving or renumbering a member changes the number any stored or passed-on value stands
 * for.
 */
using System;

namespace WSBKernel
{
    /// <summary>
    /// KernelAddressPhone takes these country identifiers and turns them into text keys through
    /// XCountryCode before matching them to phone country IDs.
    /// </summary>
    public class MLG_COUNTRYCODE
    {
        /// <summary>
        /// 201 country codes, each cc_ followed by two letters, numbered consecutively from 1
        /// (cc_ad) to 0xC9 (cc_zw). No member has value 0, which is what GetIDByString returns on
        /// failure.
        /// </summary>
        public enum strID : int
        {
            cc_ad = 0X0001, cc_ae = 0X0002, cc_af = 0X0003, cc_ag = 0X0004,
            cc_al = 0X0005, cc_am = 0X0006, cc_ao = 0X0007, cc_ar = 0X0008,
            cc_at = 0X0009, cc_au = 0X000a, cc_az = 0X000b, cc_ba = 0X000c,
            cc_bb = 0X000d, cc_bd = 0X000e, cc_be = 0X000f, cc_bf = 0X0010,
            cc_bg = 0X0011, cc_bh = 0X0012, cc_bi = 0X0013, cc_bj = 0X0014,
            cc_bm = 0X0015, cc_bn = 0X0016, cc_bo = 0X0017, cc_br = 0X0018,
            cc_bs = 0X0019, cc_bt = 0X001a, cc_bw = 0X001b, cc_by = 0X001c,
            cc_bz = 0X001d, cc_ca = 0X001e, cc_cd = 0X001f, cc_cf = 0X0020,
            cc_cg = 0X0021, cc_ch = 0X0022, cc_ci = 0X0023, cc_cl = 0X0024,
            cc_cm = 0X0025, cc_cn = 0X0026, cc_co = 0X0027, cc_cr = 0X0028,
            cc_cu = 0X0029, cc_cv = 0X002a, cc_cy = 0X002b, cc_cz = 0X002c,
            cc_de = 0X002d, cc_dj = 0X002e, cc_dk = 0X002f, cc_dm = 0X0030,
            cc_do = 0X0031, cc_dz = 0X0032, cc_ec = 0X0033, cc_ee = 0X0034,
            cc_eg = 0X0035, cc_er = 0X0036, cc_es = 0X0037, cc_et = 0X0038,
            cc_fi = 0X0039, cc_fj = 0X003a, cc_fk = 0X003b, cc_fo = 0X003c,
            cc_fr = 0X003d, cc_ga = 0X003e, cc_gd = 0X003f, cc_ge = 0X0040,
            cc_gh = 0X0041, cc_gl = 0X0042, cc_gm = 0X0043, cc_gn = 0X0044,
            cc_gq = 0X0045, cc_gr = 0X0046, cc_gs = 0X0047, cc_gt = 0X0048,
            cc_gw = 0X0049, cc_gy = 0X004a, cc_hk = 0X004b, cc_hn = 0X004c,
            cc_hr = 0X004d, cc_ht = 0X004e, cc_hu = 0X004f, cc_id = 0X0050,
            cc_ie = 0X0051, cc_il = 0X0052, cc_im = 0X0053, cc_in = 0X0054,
            cc_iq = 0X0055, cc_ir = 0X0056, cc_is = 0X0057, cc_it = 0X0058,
            cc_jm = 0X0059, cc_jo = 0X005a, cc_jp = 0X005b, cc_ke = 0X005c,
            cc_kg = 0X005d, cc_kh = 0X005e, cc_ki = 0X005f, cc_km = 0X0060,
            cc_kp = 0X0061, cc_kr = 0X0062, cc_kw = 0X0063, cc_ky = 0X0064,
            cc_kz = 0X0065, cc_la = 0X0066, cc_lb = 0X0067, cc_lc = 0X0068,
            cc_li = 0X0069, cc_lk = 0X006a, cc_lr = 0X006b, cc_ls = 0X006c,
            cc_lt = 0X006d, cc_lu = 0X006e, cc_lv = 0X006f, cc_ly = 0X0070,
            cc_ma = 0X0071, cc_mc = 0X0072, cc_md = 0X0073, cc_me = 0X0074,
            cc_mg = 0X0075, cc_mk = 0X0076, cc_ml = 0X0077, cc_mm = 0X0078,
            cc_mn = 0X0079, cc_mo = 0X007a, cc_mr = 0X007b, cc_mt = 0X007c,
            cc_mu = 0X007d, cc_mv = 0X007e, cc_mw = 0X007f, cc_mx = 0X0080,
            cc_my = 0X0081, cc_mz = 0X0082, cc_na = 0X0083, cc_nc = 0X0084,
            cc_ne = 0X0085, cc_ng = 0X0086, cc_ni = 0X0087, cc_nl = 0X0088,
            cc_no = 0X0089, cc_np = 0X008a, cc_nr = 0X008b, cc_nz = 0X008c,
            cc_om = 0X008d, cc_pa = 0X008e, cc_pe = 0X008f, cc_pf = 0X0090,
            cc_pg = 0X0091, cc_ph = 0X0092, cc_pk = 0X0093, cc_pl = 0X0094,
            cc_pt = 0X0095, cc_py = 0X0096, cc_qa = 0X0097, cc_ro = 0X0098,
            cc_rs = 0X0099, cc_ru = 0X009a, cc_rw = 0X009b, cc_sa = 0X009c,
            cc_sb = 0X009d, cc_sc = 0X009e, cc_sd = 0X009f, cc_se = 0X00a0,
            cc_sg = 0X00a1, cc_sh = 0X00a2, cc_si = 0X00a3, cc_sk = 0X00a4,
            cc_sl = 0X00a5, cc_sn = 0X00a6, cc_so = 0X00a7, cc_sr = 0X00a8,
            cc_st = 0X00a9, cc_sv = 0X00aa, cc_sy = 0X00ab, cc_sz = 0X00ac,
            cc_td = 0X00ad, cc_tg = 0X00ae, cc_th = 0X00af, cc_tj = 0X00b0,
            cc_tl = 0X00b1, cc_tm = 0X00b2, cc_tn = 0X00b3, cc_to = 0X00b4,
            cc_tr = 0X00b5, cc_tt = 0X00b6, cc_tv = 0X00b7, cc_tw = 0X00b8,
            cc_tz = 0X00b9, cc_ua = 0X00ba, cc_ug = 0X00bb, cc_uk = 0X00bc,
            cc_us = 0X00bd, cc_uy = 0X00be, cc_uz = 0X00bf, cc_va = 0X00c0,
            cc_vc = 0X00c1, cc_ve = 0X00c2, cc_vn = 0X00c3, cc_vu = 0X00c4,
            cc_ws = 0X00c5, cc_ye = 0X00c6, cc_za = 0X00c7, cc_zm = 0X00c8,
            cc_zw = 0X00c9
        };

        public static strID GetIDByString(string oneStr)
        {
            try
            {
                // Enum.Parse is case-sensitive and also accepts numeric text: "cc_tw" and "184"
                // both give cc_tw (0xB8). "CC_TW", null or an unknown name throws and is caught.
                strID sID = (strID)Enum.Parse(typeof(strID), oneStr);
                return sID;
            }
            catch (Exception)
            {
                // default(strID) is 0, which names no country, so callers must treat 0 as "not
                // found" rather than as a valid code.
                return default(strID);
            };
        }
    }

    /// <summary>
    /// Holds the enum of card field and related identifiers, with a parser that never throws.
    /// </summary>
    public class MLG_WSBCARDFIELD
    {
        /// <summary>
        /// Only NONE and First_Name are numbered explicitly, and each later member takes the previous
        /// value plus one, so Company is 11. Inserting, removing or reordering a member renumbers
        /// everything after it. NONE (0) names no field.
        /// </summary>
        public enum strID : int
        {
            /// <summary>
            /// Counting on from First_Name = 1 gives Company 11, Street 76, Country 80, SG_NAME 85,
            /// LABEL_LOCAL 100 and NULL 181. The last member, PIM_QCONTACTZ_SHORTNAME, is 193.
            /// </summary>
            NONE = 0, First_Name = 1, Middle_Name, Last_Name, Name, Prefix,
            Suffix, Pronu_Name, Pronu_First_Name, Pronu_Last_Name, Pronu_Middle_Name,
            Company, Pronu_Company, Position, Department, Office_Address,
            Home_Address, Other_Address, Office_TEL, Home_TEL, Other_TEL,
            GoogleVoice, IPhone, Office_FAX, Home_FAX, Company_Main_TEL,
            Pager, Mobile, Office_Email, Home_Email, Other_Email,
            Office_Web, Home_Web, Other_Web, HomePage, Blog,
            PersonInfo, CategoryID, Nick_Name, Birthday, Anniversary,
            Other_Date, Note, Corpate_Number, Mdy_Time, Crt_Time,
            User_Define, Msn, Skype, QQ, YahooMessage,
            ICQ, Google_Talk, Jabber, AIM, GADU_GADU,
            Other_IM, Twitter, Facebook, Flicker, LinkedIn,
            Myspace, SinaWeibo, OtherSocial, Pic_Name, Recognize_charset,
            Logo_Pic_Name, Card_ID, LabelID, Status, ExtraInfo,
            CardSideType, Index_FirstName, Index_LastName, Index_Company,
            Create_Type, Street, City, State, Zip,
            Country, User_Custom_Head, User_Custom_Content, Favorite, PP_ACNT_ID,
            SG_NAME, SG_COMPANY, SG_PHONE, SG_ADDRESS, SG_IMS,
            SG_EMAIL, SG_DATE, SG_WEB, SG_NORMAL, SG_CATEGORY,
            SG_NICKNAME, SG_IMAGEFILES, SG_USERDEFINE, SG_USERCUSTOM, SG_SOCIAL,
            LABEL_LOCAL, LABEL_GOOGLE, LABEL_OUTLOOK, LABEL_ACT, LABEL_PERSON,
            SPCATE_EMPTY, SPCATE_LOCAL_ROOT, SPCATE_LOCAL_UNFILED, SPCATE_LOCAL_RECYCLEBIN, SPCATE_LOCAL_FRIEND,
            SPCATE_LOCAL_FAMILY, SPCATE_LOCAL_COWORKER, SPCATE_LOCAL_MYCONTACT, SPCATE_LOCAL_STARREDINANDROID, SPCATE_GOOGLE_ROOT,
            SPCATE_GOOGLE_OTHER, SPCATE_GOOGLE_RECYCLE, SPCATE_GOOGLE_MYCONTACT, SPCATE_GOOGLE_FRIEND, SPCATE_GOOGLE_FAMILY,
            SPCATE_GOOGLE_COWORKER, SPCATE_PERSONAL_ROOT, SPCATE_UPLOAD_ROOT, SPCATE_UPLOAD_UNUPLOAD, AF_KOREA,
            AF_JAPAN, AF_EUROPE, AF_USA, AF_TAIWAN, SIMP_LABEL_LOCAL,
            SIMP_LABEL_GOOGLE, SIMP_LABEL_OUTLOOK, SIMP_LABEL_ACT, SIMP_LABEL_PERSON, SIMP_EXTEND_LABEL_LOCAL,
            SIMP_EXTEND_LABEL_GOOGLE, SIMP_EXTEND_LABEL_OUTLOOK, SIMP_EXTEND_LABEL_ACT, PIM_OUTLOOK_FULLNAME, PIM_OUTLOOK_SHORTNAME,
            PIM_GOOGLE_FULLNAME, PIM_GOOGLE_SHORTNAME, PIM_WCXF_FULLNAME, PIM_WCXF_SHORTNAME, PIM_IMAGE_FULLNAME,
            PIM_IMAGE_SHORTNAME, PIM_TEXT_FULLNAME, PIM_TEXT_SHORTNAME, PIM_OUTLOOKEXPRESS_SHORTNAME, PIM_OUTLOOKEXPRESS_FULLNAME,
            PIM_WINDOWSCONTACT_SHORTNAME, PIM_WINDOWSCONTACT_FULLNAME, PIM_ACT_SHORTNAME, PIM_ACT_FULLNAME, PIM_LOTUSNOTE_SHORTNAME,
            PIM_LOTUSNOTE_FULLNAME, PIM_EXCEL_SHORTNAME, PIM_EXCEL_FULLNAME, PIM_ACCESS_SHORTNAME, PIM_ACCESS_FULLNAME,
            PIM_CSV_SHORTNAME, PIM_CSV_FULLNAME, PIM_VCARD_SHORTNAME, PIM_VCARD_FULLNAME, PIM_SALESFORCE_SHORTNAME,
            PIM_SALESFORCE_FULLNAME, PIM_SALESFORCELEAD_SHORTNAME, PIM_SALESFORCELEAD_FULLNAME, PIM_WCF_SHORTNAME, PIM_WCF_FULLNAME,
            PIM_DBANK_FULLNAME, PIM_DBANK_SHORTNAME, PIM_DROPBOX_FULLNAME, PIM_DROPBOX_SHORTNAME, PIM_NAS_FULLNAME,
            PIM_NAS_SHORTNAME, PIM_WC8DATABASE_FULLNAME, PIM_WC8DATABASE_SHORTNAME, ASK_AUTO, ASK_Baidu,
            /// <summary>
            /// NULL is an ordinary member with value 181, distinct from NONE (0), which is what
            /// failed parsing returns.
            /// </summary>
            ASK_Google, NULL, DISTRICT, ID_ERROR_MSG, ID_CONTACT,
            ID_FIELD_NAME, ID_VERSION, PIM_MSEXCHANGE_FULLNAME, PIM_MSEXCHANGE_SHORTNAME, PIM_OFFICE365_FULLNAME,
            PIM_OFFICE365_SHORTNAME, PIM_IMAGE_IMPORT_NAME, PIM_QCONTACTZ_FULLNAME, PIM_QCONTACTZ_SHORTNAME
        };

        public static strID GetIDByString(string oneStr)
        {
            strID sID = default(strID);
            try
            {
                // TryParse returns false instead of throwing on null, empty or unknown text, and
                // then sets sID to default, which is NONE (0). Matching is case-sensitive. Numeric
                // text parses too, so "11" gives Company and "500" gives the unnamed value 500.
                Enum.TryParse(oneStr, out sID);
            }
            catch (Exception)
            {
                sID = default(strID);
            };

            return sID;
        }
    }
}
