namespace BestHTTP.Forms
{
    /// <summary>
    /// Usage of HTTPForms
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Chooses automatically between the other three types. The priorities are GetRequest &gt; UrlEncoded &gt; Multipart.
        /// </summary>
        Automatic,

        /// <summary>
        /// UrlEncode form. It contains the form fields in "standard" URL-encoded format.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Multipart for. It contains the form fields in "standard" multipart format.
        /// </summary>
        Multipart,

        /// <summary>
        /// Raw form that sets contents to the RAW JSon string.
        /// </summary>
        RawJSon
    }
}
