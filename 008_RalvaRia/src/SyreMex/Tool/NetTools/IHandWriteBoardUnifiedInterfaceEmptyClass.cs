/*
 * Implements IHandWriteBoardUnifiedInterface with bodies that do nothing, so callers can hold a
 * board object whose connect, answer and end calls have no effect. Only its student list keeps
 * state.
 */
using static RalvaRia.SyreMex.Tool.NetTools.HandWeiteBoardUnifiedInterface;
using RalvaRia.SyreMex.Data;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RalvaRia.SyreMex.Tool.NetTools
{
    public class IHandWriteBoardUnifiedInterfaceEmptyClass : IHandWriteBoardUnifiedInterface
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartConnectServer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopConnectServer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartAnswerQuestion(PaperPenAnswerTypeEnum paperPenAnswerTypeEnum, string mac = "", bool iszujuan = false)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndAnswer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IHandWriteBoardUnifiedInterfaceEmptyClass()
        {
            // Starting with an empty list means m_BoardCollection returns a list, not null, until
            // another value is assigned.
            m_Collection = new List<StudentData>();
        }

        public List<StudentData> m_Collection;

        /// <summary>
        /// Reads and writes the same list as the public m_Collection field, so a change through
        /// either is seen by both. The setter stores whatever it is given, null included.
        /// </summary>
        public List<StudentData> m_BoardCollection
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Collection;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_Collection = value;
            }
        }
    }
}
