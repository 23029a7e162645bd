/*
 * Holds one name and value pair in a serializable object. Both fields can be set through the
 * constructor or the properties. Neither is checked, so either may stay null.
 */
using System;

namespace SOLNOTO.COMMONLIB
{
    [Serializable()]
    public class ParamWrapper
    {
        #region Data members

        private string m_paramName;
        private object m_paramValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both fields null until the properties are assigned.
        /// </summary>
        public ParamWrapper()
        {
        }

        public ParamWrapper(string p_paramName, object p_paramValue)
        {
            m_paramName = p_paramName;
            m_paramValue = p_paramValue;
        }

        #endregion

        #region Public Properties

        public string ParamName
        {
            get { return m_paramName; }
            set { m_paramName = value; }
        }

        public object ParamValue
        {
            get { return m_paramValue; }
            set { m_paramValue = value; }
        }

        #endregion
    }
}
