namespace Org.BouncyCastle.Utilities
{
    /// <summary>
    /// Base interface for a memoable object.
    /// </summary>
    public interface IMemoable
    {
        /// <summary>
        /// Copy returns an independent snapshot; Reset restores state from such a snapshot.
        /// </summary>
        IMemoable Copy();

        void Reset(IMemoable other);
    }
}
