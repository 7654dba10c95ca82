using System.IO;

public class JarInflater
{
	public JarInflater(byte[] buf) {}
	public JarInflater(Stream fin) {}
	public Stream getInputStream(string fname)
	{
		return Util.fopen(fname);
	}
	public void close() {}
}

/// <summary>
/// Decompresses images in the Gif file format. 
/// </summary>
public class LZWDecoder
{
    protected Stream stream;
    public LZWDecoder(Stream stream)
    {
        this.stream = stream;
    }

    protected static readonly int MaxStackSize = 4096;

    /// <summary>
    /// Decompresses LZW encoded image data. Assumes all image data blocks have been concatenated into a single block.
    /// </summary>
    /// <returns>Returns the decompressed image pixel data.</returns>
    internal byte[] DecodeImageData(int width, int height, int dataSize)
    {
		int NullCode = -1;
        // Negative sizes or an overflowing pixel count give an empty array; a bad code size gives
        // an all-zero image.
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue)
            return new byte[0];
        int npix = width * height;
        byte[] pixels = new byte[npix];
        if (dataSize < 0 || dataSize > 11)
            return pixels;

        int available, clear, code_mask, code_size, end_of_information, in_code, old_code, bits, code, count, i, datum, data_size, first, top, bi, pi;

        int nullCode = -1;
        int[] prefix = new int[MaxStackSize];
        int[] suffix = new int[MaxStackSize];
        // One extra slot because one pixel may be pushed before the chain walk in the code ==
        // available case.
        int[] pixelStack = new int[MaxStackSize + 1];

        // Initialize GIF data stream decoder.
        data_size = dataSize;
        // Example: dataSize 8 gives clear 256, end 257, first free code 258 and 9-bit codes.
        clear = 1 << data_size;
        end_of_information = clear + 1;
        available = clear + 2;
        old_code = nullCode;
        code_size = data_size + 1;
        code_mask = (1 << code_size) - 1;
        for (code = 0; code < clear; code++)
        {
            prefix[code] = 0;
            suffix[code] = (byte)code;
        }

        // Decode GIF pixel stream.
        byte[] data = null;
        datum = 0;
        bits = 0;
        count = 0;
        first = 0;
        top = 0;
        bi = 0;
        pi = 0;
        while (pi < npix)
        {
            if (top == 0)
            {
                if (bits < code_size)
                {
                    // Load bytes until there are enough bits for a code.
                    // Read a new data block
                    if (count == 0)
                    {
						data = ReadData();//Read data
						count = data.Length;
						
						// An empty or zero-size block ends decoding early; remaining pixels stay
						// 0.
						if (count == 0) { break; }
						bi = 0;
                    }
                    
					// Bits are packed least-significant first, so each new byte goes above the
					// bits already held.
					datum += data[bi] << bits;
                    bits += 8;
                    bi++;
                    count--;
                    continue;
                }

                // Get the next code
                code = datum & code_mask;
                datum >>= code_size;
                bits -= code_size;

                // Interpret the code
                if (code > available || code == end_of_information)
                    break;
				
                if (code == clear)
                {
                    // Reset decoder.
                    code_size = data_size + 1;
                    code_mask = (1 << code_size) - 1;
                    available = clear + 2;
                    old_code = nullCode;
                    continue;
                }
                
                if (old_code == NullCode)
                {
                    pixelStack[top++] = suffix[code];
                    old_code = code;
                    first = code;
                    continue;
                }
				in_code = code;
				
                // The one code not yet in the table: its string is the previous string plus that
                // string's first pixel.
                if (code == available)
                {
                    pixelStack[top++] = (byte)first;
                    code = old_code;
                }
                
                while (code > clear)
                {
                    pixelStack[top++] = suffix[code];
                    code = prefix[code];
                }

                first = suffix[code];
                // Add a new string to the string table,
                if (available >= MaxStackSize)
                    break;
				
                pixelStack[top++] = suffix[code];
                prefix[available] = old_code;
                suffix[available] = first;
                available++;
                // Code width grows when the next free code no longer fits, capped at 12 bits.
                if (available == code_mask + 1 && available < MaxStackSize)
                {
                    code_size++;
                    code_mask = (1 << code_size) - 1;
                }
                old_code = in_code;
            }
            
            // Pop a pixel off the pixel stack.
            top--;
            // Strings are unwound last pixel first onto the stack, so popping emits them in order.
            pixels[pi++] = (byte)pixelStack[top];
        }

        return pixels;
    }

    // This function is for parsing data streams. It reads single bytes.
    private byte[] ReadData()
    {
        int count = Read(); // The first byte of any data block is the block size.
        // A zero length byte ends the block sequence, and -1 at end of stream does too.
        if (count <= 0)
            return new byte[0];
        return ReadByte(count);
    }

    // Read data payload
    private byte[] ReadByte(int len)
    {
        byte[] data = new byte[len];
        int total = 0;
        while (total < len)
        {
            int n = stream.Read(data, total, len - total);
            if (n <= 0)
                break;
            total += n;
        }
        // A short stream gives a shorter block instead of padding with zeros.
        if (total < len)
            System.Array.Resize(ref data, total);
        return data;
    }
    
    // Reads from 'in' and returns the byte as an Int, It's faster to use this rather than BinaryReader
    private int Read()
    {
        return stream.ReadByte();
    }
}
