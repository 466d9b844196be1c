namespace SafeFMEA.Messages
{
    /// <summary>
    /// Notifica cambios en un ViewModel
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ViewModelChangeMessage<T>
    {
        /// <summary>
        /// ViewModel que envía a mensaje
        /// </summary>
        public T Sender { get; set; } = default!;

        /// <summary>
        /// Nombre de la propiedad modificada
        /// </summary>
        public string Property { get; set; } = default!;

        /// <summary>
        /// Construimos una instancia
        /// </summary>
        public ViewModelChangeMessage()
        { }
    }
}
