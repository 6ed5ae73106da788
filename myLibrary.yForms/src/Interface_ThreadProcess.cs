using System;

namespace myLibrary.yForms
{
    /// <summary>
    /// A job that Form_waitMsg runs on a worker thread while it shows the job's progress.
    /// </summary>
    public interface Interface_ThreadProcess
    {
        String run_process();
        void stop_process();
        String get_process_msg();
        int get_process_max();
        int get_process();
        bool run_status { get; }
    }
}
