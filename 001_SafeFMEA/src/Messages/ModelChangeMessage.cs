namespace SafeFMEA.Messages
{
    /// <summary>
    /// Notifica cambios en un modelo de datos
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ModelChangeMessage<T>
    {
        /// <summary>
        /// Clase que envía el mensaje
        /// </summary>
        public T Sender { get; set; } = default!;

        /// <summary>
        /// Clave del objeto 
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Nombre de la propiedad que causó el cambio
        /// </summary>
        public string Property { get; set; } = default!;

        /// <summary>
        /// Valor de la propiedad que causó el cambio
        /// </summary>        
        public object Value { get; set; } = default!;

        /// <summary>
        /// Valor ANTERIOR de la propiedad que causó el cambio
        /// </summary>
        public object OldValue { get; set; } = default!;

        /// <summary>
        /// Construimos una instancia
        /// </summary>
        public ModelChangeMessage()
        { }
    }
}
