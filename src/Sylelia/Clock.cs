/*
 * A stopwatch built on DateTime.Now: Start records a start moment, Stop freezes the elapsed span,
 * and Value reports the live span while running or the frozen one after Stop. Being a struct, each
 * copy keeps its own state.
 */
using System;

namespace Sylelia
{
    public struct Clock
    {
        private bool m_started;
        private DateTime m_startTime;
        private TimeSpan m_time;

        public Clock(bool _start)
        {
            m_started = false;
            m_startTime = new DateTime(0);
            m_time = new TimeSpan(0);
            
	        if (_start)
            {
                Start();
            }
	    }

	    public void Start()
        {
            m_startTime = System.DateTime.Now;
            m_time = new TimeSpan(0);
            m_started = true;
	    }

	    public void Stop()
        {
            // A second Stop does nothing, so the first frozen span is kept.
            if(m_started)
	        {
                m_time = System.DateTime.Now - m_startTime;
		        m_started = false;
	        }
	    }

	    public void Reset()
        {
            // m_started is left unchanged, so a stopped clock reads zero while a running one
            // counts from now.
            m_startTime = System.DateTime.Now;
            m_time = new TimeSpan(0);
	    }

	    public TimeSpan Value
        {
	        get
            {
		        if (m_started)
                {
                    return  System.DateTime.Now - m_startTime;
                }
		        else
                {
                    return  m_time;
                }
	        }
        }

	    public uint TotalMilliseconds
        {
	        get
	        {
                // Convert.ToUInt32 rounds the fraction, so 1.6 ms becomes 2.
                return Convert.ToUInt32(Value.TotalMilliseconds);
	        }
        }

        public bool IsStarted
        {
            get
            {
                return m_started;
            }
        }
    }
}
