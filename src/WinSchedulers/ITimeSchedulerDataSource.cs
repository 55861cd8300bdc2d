using System.Collections.Generic;
using FenraNix.WinSchedulers.Descriptors;
using System.Windows;

namespace FenraNix.WinSchedulers
{
    /// <summary>
    /// Represents the provider of the data for <see cref="TimeScheduler"/>.
    /// </summary>
    public interface ITimeSchedulerDataSource
    {
        /// <summary>
        /// Gets the descriptor of the tasks.
        /// </summary>
        TimeSchedulerTaskDescriptor TaskDescriptor { get; }
        /// <summary>
        /// Gets the descriptor of the resources.
        /// </summary>
        TimeSchedulerResourceDescriptor ResourceDescriptor { get; }

        /// <summary>
        /// Loads resources list.
        /// </summary>
        IList<object> LoadResources();
        /// <summary>
        /// Loads content for the specified view.
        /// </summary>
        /// <param name="view">The source view.</param>
        void LoadContent(TimeSchedulerDataSourceView view);
        /// <summary>
        /// Resets data source.
        /// </summary>
        void Reset();
    }
}
