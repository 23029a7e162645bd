using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using Activa.CoolStorage;
using SOLNOTO.COMMONLIB;
using SOLNOTO.RESOURCELIBRARY;

namespace SOLNOTO.BOL.Base
{
    /// <summary>
    /// Lớp BusinessRule thực thi việc kiểm tra ràng buộc dữ liệu đối với đối tượng truyền vào.
    /// Trong lớp này cũng có sẵn các luật kiểm tra cơ bản, ví dụ trường này phải nhập liệu,
    /// trường này phải là số ...
    /// </summary>
    public abstract class BusinessRule<T>
    {
        #region Member Variables
        /// <summary>
        /// Each entry is a property name, optionally followed by a comma and the label used in
        /// messages.
        /// </summary>
        StringCollection _requiredFields = new StringCollection();
        private object _businessObject;
        /// <summary>
        /// Danh sách các luật bị phá vỡ
        /// </summary>
        public StringCollection BrokenRules = new StringCollection();
        #endregion

        #region Public method
        public object BusinessObject
        {
            get { return _businessObject; }
            set { _businessObject = value; }
        }
        /// <summary>
        /// Danh sách con trỏ các trường phải kiểm tra là có dữ liệu
        /// </summary>
        public StringCollection RequiredFields
        {
            get { return _requiredFields; }
            set { _requiredFields = value; }
        }
        /// <summary>
        /// Số luật bị phá vỡ
        /// </summary>
        public int BrokenRuleCount
        {
            get { return BrokenRules.Count; }
        }
        /// <summary>
        /// Đưa vào danh sách các luật bị phá vỡ
        /// </summary>
        public void AddBrokenRule(string p_brokenRule)
        {
            try
            {
                // The same message is never stored twice. Because each message carries its line
                // number, the same field on two lines gives two entries.
                if (!BrokenRules.Contains(p_brokenRule))
                {
                    BrokenRules.Add(p_brokenRule);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        /// <summary>
        /// Protected so that only concrete rule classes supply the rules for a given type.
        /// </summary>
        protected BusinessRule() { }

        #region Các luật kiểm tra dữ liệu mức cơ bản
        public virtual void CheckRequiredFields(T p_domainObject, int p_lineNumber)
        {
            try
            {
                PropertyDescriptorCollection myPropertyCollection = TypeDescriptor.GetProperties(p_domainObject);

                // Vòng lặp kiểm tra ngầm định đối với các thuộc tính bắt buộc phải nhập dữ liệu những nhưng vào dữ liệu chưa hợp lệ
                foreach (string requiredProp in RequiredFields)
                {
                    // Lookup uses the text before the first comma and ignores case. Entries with no
                    // matching property are skipped without error.
                    PropertyDescriptor myProperty = myPropertyCollection.Find(requiredProp.Split(',')[0].Trim(), true);
                    if (myProperty != null)
                    {
                        // Lấy ra tên đại diện của trường tương ứng
                        string requiredFieldLabel = "";
                        // Text after the first comma is the label. For example, "Code, Item code"
                        // gives "Item code". An entry with no comma, or one that starts with a
                        // comma, uses the whole entry.
                        int position = requiredProp.IndexOf(",");
                        if (position > 0)
                        {
                            requiredFieldLabel = requiredProp.Substring(position + 1).Trim();
                        }
                        else
                        {
                            requiredFieldLabel = requiredProp;
                        }

                        string sTypeName = myProperty.PropertyType.ToString();
                        bool isMissing;
                        // Strings count as missing when null or empty, DateTime when left at its
                        // default. Int32 and Decimal count as missing when zero, so a real zero value
                        // is also rejected. DBNull is always missing, and any other type is never
                        // flagged.
                        switch (sTypeName.ToUpper())
                        {
                            case "SYSTEM.STRING":
                                isMissing = Convert.ToString(myProperty.GetValue(p_domainObject)) == "";
                                break;
                            case "SYSTEM.INT32":
                                isMissing = int.Parse(myProperty.GetValue(p_domainObject).ToString()) == 0;
                                break;
                            case "SYSTEM.DATETIME":
                                isMissing = (DateTime)myProperty.GetValue(p_domainObject) == DateTime.MinValue;
                                break;
                            case "SYSTEM.DECIMAL":
                                isMissing = decimal.Parse(myProperty.GetValue(p_domainObject).ToString()) == 0;
                                break;
                            case "SYSTEM.DBNULL":
                                isMissing = true;
                                break;
                            default:
                                isMissing = false;
                                break;
                        }

                        if (isMissing)
                        {
                            // The message reads "label, resource text, [line]". For example, "Item
                            // code <REQUIREDFIELD text> [3]". ClearRule must build exactly the
                            // same text to remove it.
                            AddBrokenRule(string.Format("{0} {1} [{2}]", requiredFieldLabel, ResourceParser.GetResourceString("REQUIREDFIELD", "rsMsg"), p_lineNumber));
                        }
                        else
                            ClearRule(string.Format("{0} {1} [{2}]", requiredFieldLabel, ResourceParser.GetResourceString("REQUIREDFIELD", "rsMsg"), p_lineNumber));
                    }
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Kiểm tra dữ liệu bổ sung
        /// <summary>
        /// Phương thức giả định để các đối tượng graft vào và cài đặt lại việc kiểm tra ràng buộc dữ liệu bổ sung
        /// </summary>
        public virtual void CheckRulesHook(T p_domainObject, int p_lineNumber) { }
        #endregion

        #region RuleHandling
        /// <summary>
        /// Nothing in this class calls this. Broken rules pile up across records and saves until a
        /// caller clears them.
        /// </summary>
        public void ClearBrokenRules()
        {
            BrokenRules.Clear();
        }
        /// <summary>
        /// Xóa bỏ chỉ số lỗi chỉ định
        /// </summary>
        /// <param name="p_brokenRule">Chỉ số lỗi</param>
        public void ClearRule(string p_brokenRule)
        {
            try
            {
                // Removing a message that is not present does nothing.
                if (BrokenRules.Contains(p_brokenRule))
                {
                    BrokenRules.Remove(p_brokenRule);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        public string GetBrokenRule(int p_index)
        {
            // The index must lie between 0 and BrokenRuleCount - 1.
            return BrokenRules[p_index];
        }
        #endregion
    }
}
