/*
 * Wraps size_t as a struct holding a single unsigned 32-bit value field.
 */
namespace FFmpeg.AutoGen {
    /// <summary>size_t</summary>
    public unsafe struct size_t {
        
        public uint value;
    }
}
