/*
 * Declares asynchronous retrieval of all user tasks and adding one task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Member.NativeApp.Models
{
    public interface ITaskProvider
    {
        Task<IEnumerable<UserTask>> GetTasks();
        Task AddTask(UserTask userTask);
    }
}
