/*
 * Thin static wrappers over System.Threading.ThreadPool: InitPool caps worker and I/O completion
 * threads, and AddTask queues a callback with its state object.
 */
using System.Threading;

namespace Garvero.Toc.Launcher.Common.Common
{
    /// <summary>
    /// 线程池实现类
    /// </summary>
    public class SimpleThreadPool
    {
        public static void InitPool(int workerThreads, int completionPortThreads)
        {
            ThreadPool.SetMaxThreads(workerThreads, completionPortThreads);
        }

        public static void AddTask(WaitCallback callBack, object state)
        {
            ThreadPool.QueueUserWorkItem(callBack, state);
        }
    }
}
