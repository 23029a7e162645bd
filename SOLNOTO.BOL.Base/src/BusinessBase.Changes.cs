using System;
using Activa.CoolStorage;

namespace SOLNOTO.BOL.Base
{
    /// <summary>
    /// Tìm các đối tượng thay đổi và kiểm tra chúng trước khi lưu
    /// </summary>
    public abstract partial class BusinessBase<T>
    {
        #region Changes
        /// <summary>
        /// Lấy về danh sách đối tượng thay đổi: the objects of the current list that are new,
        /// changed or marked for delete, then the baseline objects no longer in the current list,
        /// marked for delete.
        /// </summary>
        private CSList<T> GetChanges()
        {
            try
            {
                CSList<T> changeList = new CSList<T>();

                foreach (T obj in _currentObjectList)
                {
                    if (obj.IsNew || obj.IsDirty || obj.IsMarkedForDelete)
                        changeList.Add(obj);
                }

                foreach (T obj in _originalObjectList)
                {
                    if (!_currentObjectList.Contains(obj))
                    {
                        obj.MarkForDelete();
                        changeList.Add(obj);
                    }
                }

                return changeList;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Kiểm tra các đối tượng thay đổi không bị xóa. The line number of an object is its
        /// 1-based position in the current list; each failing line goes into _lineNums.
        /// </summary>
        private bool ValidateObjectData(CSList<T> p_changeList)
        {
            try
            {
                foreach (T obj in p_changeList)
                {
                    if (obj.IsMarkedForDelete)
                        continue;

                    int lineNumber = 1;
                    foreach (T current in _currentObjectList)
                    {
                        if (ReferenceEquals(current, obj))
                            break;
                        lineNumber++;
                    }

                    if (!CheckRules(obj, lineNumber))
                        _lineNums.Add(lineNumber);
                }

                return _lineNums.Count == 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
