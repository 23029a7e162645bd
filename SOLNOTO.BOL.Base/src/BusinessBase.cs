using System;
using System.Collections.Generic;
using Activa.CoolStorage;
using SOLNOTO.COMMONLIB;
using SOLNOTO.DATAPORTAL.Client;
using SOLNOTO.RESOURCELIBRARY;

namespace SOLNOTO.BOL.Base
{
    /// <summary>
    /// Lớp BusinessBase thực hiện nghiệp vụ trung gian giao tiếp giữa Service và PortalClient, xử lý nghiệp vụ mức 1
    /// </summary>
    public abstract partial class BusinessBase<T> : MarshalByRefObject where T : CSObject<T>
    {
        #region Member Variables
        /// <summary>
        /// Row count from the last persist; only this class and subclasses set it.
        /// </summary>
        protected int _affectedRows;
        protected string _serviceName;
        private BusinessRule<T> _businessRuleObject;
        protected DbConcurrencyHandler<T> _dbConcHandler;
        /// <summary>
        /// Danh sách giá trị hiện tại của đối tượng để so sánh ra đối tượng thay đổi
        /// </summary>
        protected List<T> _originalObjectList;
        /// <summary>
        /// Danh sách đối tượng hiện tại
        /// </summary>
        protected CSList<T> _currentObjectList;
        /// <summary>
        /// Danh sách các dòng dữ liệu bị sai
        /// </summary>
        protected List<int> _lineNums;
        #endregion

        #region Public method
        /// <summary>
        /// Lưu lại dữ liệu vào CSDL
        /// </summary>
        public abstract int Persist();

        public int AffectedRows
        {
            get { return _affectedRows; }
            protected set { _affectedRows = value; }
        }
        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }
        public BusinessRule<T> BusinessRuleObject
        {
            get { return _businessRuleObject; }
            set { _businessRuleObject = value; }
        }
        public List<T> DbConcurrencyErrors
        {
            get { return _dbConcHandler.DbConcurrencyErrors; }
        }

        /// <summary>
        /// Only the baseline list and the error line list are created here; _currentObjectList is
        /// left for subclasses to fill.
        /// </summary>
        public BusinessBase()
        {
            _originalObjectList = new List<T>();
            _lineNums = new List<int>();
        }
        #endregion

        #region ProcessObjectData
        /// <summary>
        /// Gọi DataPortal để lấy đối tượng
        /// </summary>
        /// <param name="p_criteria">Truyền điều kiện lấy đối tượng</param>
        public object GetObjectData(object p_criteria, Predicates p_predicate)
        {
            try
            {
                return DataPortal<T>.GetObjectData(ServiceName, p_criteria, p_predicate);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gọi DataPortal để thực hiện việc persist đăng ký thược tính IPredicates cho Service
        /// </summary>
        public int PersistObjectData(Predicates p_predicate, out DbConcurrencyHandler<T> p_dbConcHandler)
        {
            // A new handler is made on every call, so the caller never gets conflicts left over
            // from an earlier save.
            p_dbConcHandler = new DbConcurrencyHandler<T>();
            try
            {
                object obj;
                int returnValue = 0;
                // Error line numbers and broken rules are reset for each save attempt, so they
                // describe only this run and a mended record saves.
                _lineNums.Clear();
                if (BusinessRuleObject != null)
                    BusinessRuleObject.ClearBrokenRules();

                // Only records that differ from the baseline are checked and sent, not the whole
                // current list.
                CSList<T> changeList = GetChanges();   // Lấy về danh sách đối tượng thay đổi

                // The data service is reached only when every changed record passes validation.
                if (ValidateObjectData(changeList))
                {
                    obj = changeList;
                    returnValue = returnValue + DataPortal<T>.PersistObjectData(ServiceName, ref obj, p_predicate, out p_dbConcHandler);

                    // After a save, the baseline is rebuilt from the current list, so the next
                    // GetChanges compares against the saved state. When validation fails, the
                    // baseline is kept and the changes stay pending.
                    _originalObjectList.Clear();
                    foreach (T currentObject in _currentObjectList)
                        _originalObjectList.Add(currentObject);
                }
                else
                    returnValue = -1;

                return returnValue;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region CheckRules
        /// <summary>
        /// Kiểm tra ràng buộc dữ liệu của đối tượng. Phương thức này gọi đến phương thức CheckRulesHook()
        /// của đối tượng BusinessRule. Nếu kiểm tra dữ liệu không đạt sẽ sinh ra các thông điệp chứa trong
        /// thuộc tính BrokenRules của lớp BusinessRule.
        /// </summary>
        private bool CheckRules(T p_domainObject, int p_currentLineNumber)
        {
            try
            {
                // Required fields are checked before the custom hook, so both add to the same
                // BrokenRules collection.
                if (BusinessRuleObject != null)
                {
                    BusinessRuleObject.CheckRequiredFields(p_domainObject, p_currentLineNumber);
                    BusinessRuleObject.CheckRulesHook(p_domainObject, p_currentLineNumber);
                }
                // With no rule object every record passes. The count is never cleared here, so
                // broken rules from earlier lines also make later lines fail.
                return (BusinessRuleObject == null || BusinessRuleObject.BrokenRuleCount == 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
