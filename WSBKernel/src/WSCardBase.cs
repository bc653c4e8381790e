/*
 * Declares the protected containers of a card: share groups for phones, social, email, web, IMs,
 * addresses, dates and m_SHA1, a category list, three multi-field lists, and group lists for
 * names, user-custom groups and organizations. It has no methods, and no field is initialized
 * here.
 */
using System.Windows;
using WSBUtility;
#pragma warning disable CA1303
namespace WSBKernel
{
    //v1.1.3以后新增的组
    /// <summary>
    /// 暂时是名片的共有字段，在1.1.4以后，分为共有字段和私有字段。一个cardbase指代共有字段，更多的字段指代私有字段。而这个在formcardbase只应该用cardbase。
    /// </summary>
    public class WSCardBase
    {

        /// <summary>
        /// 共享字段。
        /// </summary>
        protected WSGroupShare m_gsPhone;
        protected WSGroupShare m_gsSocial;
        protected WSGroupShare m_gsEmail;

        protected WSGroupShare m_gsWeb;
        protected WSGroupShare m_gsIms;

        protected WSGroupShare m_gsAddr;
        protected WSCateField m_gsCate;

        protected WSGroupShare m_gsDate;
        protected WSGroupShare m_SHA1;

        protected WSMultiField m_gfPic;
        protected WSMultiField m_rNormalField;
        protected WSMultiField m_UserDefine;

        //特殊字段

        /// <summary>
        /// 姓名
        /// </summary>
        protected WSGroups<WSNameGroup> m_NameGroups;

        protected WSGroups<WSUserCustomGroup> m_UserCustomGroups;

        protected WSGroups<WSOrgianGroup> m_nOrganizations;

    }
} 
