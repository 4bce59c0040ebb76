namespace Member.NativeApp.ViewModels
{
    /// <summary>
    /// This class represent the base generic ViewModel
    /// </summary>
    /// <typeparam name="T">Any given model</typeparam>
    public class GenericViewModel<T> : BaseViewModel
    {
        /// <summary>
        /// The backing field for the Model property.
        /// </summary>
        private T model;

        /// <summary>
        /// Gets or sets the Model.
        /// </summary>
        public T Model
        {
            get => this.model;
            set
            {
                // object.Equals uses the model's own Equals when it has one, so an equal but
                // different instance raises no notification. For value types T, the value is boxed
                // for the comparison.
                if (object.Equals(this.model, value))
                {
                    return;
                }

                this.model = value;
                this.OnPropertyChanged("Model");
            }
        }
    }
}
