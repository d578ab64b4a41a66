/*
 * Pairs a socket with its own 32768-byte receive buffer.
 */
using System.Net.Sockets;

//异步接收用的状态对象，缓冲 32 KB
public class SocketObject
{
	public Socket workSocket = null;
	public byte[] buffer = new byte[32 * 1024];
}
