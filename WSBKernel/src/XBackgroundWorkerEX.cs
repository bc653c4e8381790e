/*
 * Extends BackgroundWorker with a pause flag that worker code polls through CheckPause, and a
 * cancel that stores a reason object first.
 */
using System;
using System.Threading;
using System.ComponentModel;

namespace WSBKernel
{
    public class XBackgroundWorkerEX : BackgroundWorker
    {
        public Object CancelCase { get; set; }
        public bool IsRealCancel {  get; set; }
        private bool m_bPause = false;
        public void Pause(bool bPause)
        {
            m_bPause = bPause;
        }
        public bool IsPause()
        {
            return m_bPause;
        }

        public void CheckPause()
        {
            // Blocks the calling thread, rechecking every 55 ms, until Pause(false) is called.
            while(IsPause())
            {
                Thread.Sleep(55);
            }
        }

        public void CancelAsync(Object objCancelcase)
        {
            CancelCase = objCancelcase;
            base.CancelAsync();
        }
    }
}
