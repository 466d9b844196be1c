namespace SafeFMEA.Messages
{
    /// <summary>
    /// Notifica cambios en un modelo de datos
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class KeyedModelChangeMessage<T>
    {
        /// <summary>
        /// Clase que envía el mensaje
        /// </summary>
        public T Sender { get; set; } = default!;

        /// <summary>
        /// Clave del objeto 
        /// </summary>
        public string Key { get; set; } = default!;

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
        public KeyedModelChangeMessage()
        { }
    }
}
