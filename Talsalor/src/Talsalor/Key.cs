namespace Talsalor
{
    /// <summary>
    /// The key pair that signs every request; the values are placeholders for the issued pair.
    /// </summary>
    public class Key : IKey
    {
        public string SecretKey { get; set; } = "YOUR_SECRET_KEY";

        public string SecretKeyID { get; set; } = "YOUR_SECRET_KEY_ID";
    }
}
