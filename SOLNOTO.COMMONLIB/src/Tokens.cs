/*
 * Splits a string on any of the given delimiter characters and lets callers walk the pieces in
 * order, typically with foreach. Each enumerator reads the Tokens instance's array directly and
 * tracks only its own position, so several enumerators can run over one instance independently.
 */
using System;
using System.Collections;
using System.Reflection;

namespace SOLNOTO.COMMONLIB
{
    public class Tokens : IEnumerable
    {
        private string[] m_strElements;

        public Tokens(string p_strSource, char[] p_chrDelimiters)
        {
            // Parse the string into the fragments.
            m_strElements = p_strSource.Split(p_chrDelimiters);
        }
        /// <summary>
        /// Returning the concrete type lets foreach use the string-typed Current rather than
        /// object.
        /// </summary>
        public TokenEnumerator GetEnumerator() // Implementation for the GetEnumerator method.
        {
            return new TokenEnumerator(this);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new TokenEnumerator(this);
        }
        public class TokenEnumerator : IEnumerator
        {
            /// <summary>
            /// Starts before the first element, so MoveNext must be called before Current. Reading
            /// Current at -1 throws.
            /// </summary>
            private int m_intPosition = -1;
            private Tokens m_o_Token;

            public TokenEnumerator(Tokens p_o_Token)
            {
                m_o_Token = p_o_Token;
            }

            public void Reset()
            {
                m_intPosition = -1;
            }

            object IEnumerator.Current
            {
                get
                {
                    return m_o_Token.m_strElements[m_intPosition];
                }
            }

            public string Current
            {
                get
                {
                    return m_o_Token.m_strElements[m_intPosition];
                }
            }

            public bool MoveNext()
            {
                try
                {
                    // Stops at the last index: once this returns false, the position stays there
                    // and Current still yields the last piece.
                    if (m_intPosition < m_o_Token.m_strElements.Length - 1)
                    {
                        m_intPosition++;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception exc)
                {
                    string methodInfo = MethodBase.GetCurrentMethod().ToString();
                    throw new Exception(exc.Message + "\r\n" + methodInfo);
                }
            }
        }

    }
}
