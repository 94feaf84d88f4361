/*
 * Wraps another stream and XORs every byte with a key byte that depends only on the byte's
 * absolute position, so the same transform encodes on Write and decodes on Read. That position is
 * tracked in mPosition. It starts from the inner stream's position when that stream can seek,
 * grows with each read or write, and is kept in step with the inner stream by Position and Seek.
 */
using System.IO;

// 書き込みは符号化、読み込みは復号する (位置ごとの鍵で XOR)
public class EncryptionStream : Stream {
	static readonly byte[] cKey = System.Text.Encoding.ASCII.GetBytes("Soldanex:SaveData#7");

	Stream mStream;
	long mPosition;

	public EncryptionStream( Stream stream ) {
		mStream = stream;
		mPosition = stream.CanSeek ? stream.Position : 0;
	}

	static byte KeyAt( long pos ) {
		// The key byte repeats every cKey.Length positions and is mixed with the low byte of pos *
		// 31.
		return (byte)(cKey[pos % cKey.Length] ^ (byte)(pos * 31));
	}

	public override bool CanRead {
		get { return mStream.CanRead; }
	}

	public override bool CanWrite {
		get { return mStream.CanWrite; }
	}

	public override bool CanSeek {
		get { return mStream.CanSeek; }
	}

	public override long Length {
		get { return mStream.Length; }
	}

	public override long Position {
		get { return mPosition; }
		set {
			mStream.Position = value;
			mPosition = value;
		}
	}

	public override int Read( byte[] buffer, int offset, int count ) {
		int read = mStream.Read(buffer, offset, count);
		for( int i = 0; i < read; i++ ) {
			buffer[offset + i] ^= KeyAt(mPosition + i);
		}
		mPosition += read;
		return read;
	}

	public override void Write( byte[] buffer, int offset, int count ) {
		byte[] coded = new byte[count];
		for( int i = 0; i < count; i++ ) {
			coded[i] = (byte)(buffer[offset + i] ^ KeyAt(mPosition + i));
		}
		mStream.Write(coded, 0, count);
		mPosition += count;
	}

	public override void Flush() {
		mStream.Flush();
	}

	public override long Seek( long offset, SeekOrigin origin ) {
		mPosition = mStream.Seek(offset, origin);
		return mPosition;
	}

	public override void SetLength( long value ) {
		mStream.SetLength(value);
	}
}
