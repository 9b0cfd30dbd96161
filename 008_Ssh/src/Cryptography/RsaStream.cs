using System;
using System.IO;
using System.Security.Cryptography;

namespace Zalvitec.Cryptography
{
    public class RsaStream : Stream, IDisposable
    {
        private int _ReadOffset;
        private byte[] _ReadBuffer;
        private byte[] _DecryptedReadBuffer;
        private bool _StreamExhausted;
        private int _WriteOffset;
        private byte[] _WriteBuffer;
        private Stream _Inner;
        private RSACryptoServiceProvider _Provider;
        private bool _Disposed;

        protected RsaStream(Stream inner)
        {
            _ReadBuffer = new byte[256];
            _WriteBuffer = new byte[245];
            _Inner = inner;
            _Provider = new RSACryptoServiceProvider();
        }

        public RsaStream(Stream inner, string xmlString)
            : this(inner)
        {
            _Provider.FromXmlString(xmlString);
        }

        public RsaStream(Stream inner, RSAParameters parameters)
            : this(inner)
        {
            _Provider.ImportParameters(parameters);
        }

        ~RsaStream()
        {
            Dispose(false);
        }

        public override void Flush()
        {
            CheckIfDisposed();
            _Inner.Flush();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckArguments(buffer, count, offset);
            CheckIfWriteable();

            do {
                int cc = Math.Min(_WriteBuffer.Length - _WriteOffset, count);
                Buffer.BlockCopy(buffer, offset, _WriteBuffer,  _WriteOffset, cc);
                _WriteOffset = (_WriteOffset + cc) % _WriteBuffer.Length;
                
                if (_WriteOffset == 0)
                {
                    WriteToInner(_WriteBuffer);
                }

                count -= cc;
                offset += cc;
            
            } while (count > 0);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckArguments(buffer, count, offset);
            CheckIfReadable();

            // Log the bytes requested so it can be checked later to see if a 
            // partial buffer was copied.
            int originalBufferLen = count;

            // If the offset is greater than zero, some bytes from the decrypted 
            // buffer were unused during the last read. Fill the passed in buffer
            // with what is available first.
            if (_ReadOffset > 0)
            {
                int len = Math.Min(_DecryptedReadBuffer.Length - _ReadOffset, count);
                Buffer.BlockCopy(_DecryptedReadBuffer, _ReadOffset, buffer, offset, len);
                count -= len;
                offset += len;
                _ReadOffset = (_ReadOffset + len) % _DecryptedReadBuffer.Length;
            }
            
            while (count > 0 && !_StreamExhausted)
            {
                // Read encrypted data from the inner stream
                int innerRead = _Inner.Read(_ReadBuffer, 0, _ReadBuffer.Length);
                for (int r = innerRead; r > 0 && innerRead < _ReadBuffer.Length; innerRead += r)
                {
                    r = _Inner.Read(_ReadBuffer, innerRead, _ReadBuffer.Length - innerRead);
                }
                
                if (innerRead == 0)
                {
                    // Stream is exhausted. Reset offset to 0 so the read buffer 
                    // is fully processed as this should be the end of the stream.
                    _ReadOffset = 0;
                    _StreamExhausted = true;
                }
                else
                {
                    if (innerRead < _ReadBuffer.Length)
                    {
                        // Inner stream is exhausted but there is still data to 
                        // decrypt in the buffer, pad the remaining bytes with 
                        // zeros so they can be decrypted properly.
                        for (int i = innerRead; i < _ReadBuffer.Length; i++)
                        {
                            _ReadBuffer[i] = 0;
                        }
                    }

                    // Decrypt what was read and copy what requested
                    _DecryptedReadBuffer = _Provider.Decrypt(_ReadBuffer, false);

                    if (count >= _DecryptedReadBuffer.Length)
                    {
                        // The requested count is equal to or greater than the amount 
                        // read: copy all of the data to the buffer.
                        Buffer.BlockCopy(_DecryptedReadBuffer, 0, buffer, offset, _DecryptedReadBuffer.Length);
                        count -= _DecryptedReadBuffer.Length;
                        offset += _DecryptedReadBuffer.Length;
                        _ReadOffset = 0;
                    }
                    else if (count > innerRead)
                    {
                        // The requested count is greater than the number of bytes read, 
                        // so just copy what is available from the decrypted buffer and keep the rest for the next read.
                        Buffer.BlockCopy(_DecryptedReadBuffer, 0, buffer, offset, innerRead);
                        _ReadOffset = innerRead;
                        return originalBufferLen - count + innerRead;
                    }
                    else
                    {
                        // The requested count is less than the amount read. Only 
                        // copy the requested amount to the buffer and save the 
                        // offset to continue decrypting bytes that where not used
                        // during the next operation.
                        Buffer.BlockCopy(_DecryptedReadBuffer, 0, buffer, offset, count);
                        _ReadOffset = count;
                        return originalBufferLen;
                    }
                }
            }

            return originalBufferLen - count;
        }

        protected virtual void WriteToInner(byte[] buffer)
        {
            CheckIfWriteable();
            byte[] encryptedBuffer = _Provider.Encrypt(buffer, false);
            _Inner.Write(encryptedBuffer, 0, encryptedBuffer.Length);
        }

        protected virtual void WriteRemaining()
        {
            // Encrypt any remaining bytes that didn't get written to the inner stream
            if (_WriteOffset > 0)
            {
                // Copy the remaining written bytes to a new buffer with length 
                // equal to the number of remaining bytes to encrypt.
                byte[] buffer = new byte[_WriteOffset];
                Buffer.BlockCopy(_WriteBuffer, 0, buffer, 0, _WriteOffset);
                _WriteOffset = 0;
                WriteToInner(buffer);
                _Inner.Flush();
            }
        }

        // Misc. Overrides
       
        public override bool CanRead
        {
            get
            {
                CheckIfDisposed();
                return _Inner.CanRead;
            }
        }
       
        public override bool CanSeek
        {
            get
            {
                CheckIfDisposed();
                return false;
            }
        }
       
        public override bool CanWrite
        {
            get
            {
                CheckIfDisposed();
                return _Inner.CanWrite;
            }
        }
       
        protected NotSupportedException GetNotSeekableException()
        {
            return new NotSupportedException(
                string.Format("{0} is not seekable", GetType())
            );
        }
       
        public override long Length
        {
            get
            {
                throw GetNotSeekableException();
            }
        }
       
        public override long Position
        {
            get
            {
                throw GetNotSeekableException();
            }
            set
            {
                throw GetNotSeekableException();
            }
        }
       
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw GetNotSeekableException();
        }
       
        public override void SetLength(long value)
        {
            throw GetNotSeekableException();
        }
       
        public override void Close()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                // WriteToInner remaining encrypted bytes
                WriteRemaining();
                
                // Release managed and unmanaged resources
                _Inner.Dispose();
                _Inner = null;
                _Disposed = true;
                base.Dispose(disposing);
            }
        }

        // Protected helper functions
        
        protected void CheckIfDisposed()
        {
            if (_Disposed)
            {
                throw new ObjectDisposedException(
                    GetType().FullName,
                    "Stream has already been closed"
                );
            }
        }

        protected void CheckIfWriteable()
        {
            if (!CanWrite)
            {
                throw new NotSupportedException(
                    string.Format("This {0} object cannot be written.", GetType())
                );
            }
        }

        protected void CheckIfReadable()
        {
            if (!CanRead)
            {
                throw new NotSupportedException(
                    string.Format("This {0} object cannot be read.", GetType())
                );
            }
        }

        protected void CheckArguments(byte[] buffer, int count, int offset)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer",
                        "The buffer parameter cannot be null.");
            }

            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset", offset,
                        "The offset parameter cannot be less than zero.");
            }
            
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count", count,
                        "The count parameter cannot be less than zero.");
            }
            
            if (count > (buffer.Length - offset))
            {
                throw new ArgumentOutOfRangeException("count", count,
                        "The count parameter exceeds the buffer's remaining length after offset.");
            }
        }
    }
}
