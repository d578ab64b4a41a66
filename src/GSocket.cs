/*
 * Holds the game's TCP link to the server, exchanging protobuf CMsg messages that are each framed
 * by a 4-byte big-endian length. Construction starts an asynchronous connect, and its callback
 * starts the receive loop and, on a reconnect, sends login again. ReceiveCallback appends each
 * chunk to copyBuff, slices out every complete frame, queues the decoded messages in Game.listMsg
 * and starts the next read. hasCopyLen and needCopyLen carry partial frames from one callback to
 * the next. Send frames each message, writes it synchronously and turns a send failure into a
 * reconnect.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ProtoBuf;
using game.GMsg;

public class GSocket
{
	public Socket socket = null;												  
	public bool isConnected = false;
    private bool reConn = false;
    /// <summary>
    /// Ticks of the last decoded message, updated for each frame; it starts at the construction
    /// time.
    /// </summary>
    public long connSec = System.DateTime.Now.Ticks;
    /// <summary>
    /// needCopyLen is the body size of a frame still waiting for bytes; hasCopyLen counts the bytes
    /// held in copyBuff, whose 32 KB bound any buffered frame and its header.
    /// </summary>
    private int needCopyLen = 0;
    private int hasCopyLen = 0;
    private byte[] copyBuff = new byte[32 * 1024];

    /// <summary>
    /// Counts sends since sendOldTime, which is in Ticks, for the rate check in Send.
    /// </summary>
    private int sendCount = 0;
    private long sendOldTime = System.DateTime.Now.Ticks;


	public GSocket (string host, int port)
	{
		StartClient(host,port);
	}

	public GSocket (string host, int port,bool reConn)
	{
		// Marked and made the game's socket before connecting: the connect can complete at once.
		this.reConn = reConn;
		Game.socket = this;
		StartClient(host,port);
	}

	public void StartClient (string host, int port) {
		IPAddress ipAddress = IPAddress.Parse(host);
		IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);
		socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		// Returns at once; ConnectCallback runs when the connect finishes or fails.
		socket.BeginConnect (remoteEP, new AsyncCallback(ConnectCallback), socket);
	}

	private void ConnectCallback(IAsyncResult ar) {
		try { 
			UnityEngine.Debug.Log("connect success");
			Socket client = (Socket)ar.AsyncState;
            Game.addTis("连接socket成功");	
            // EndConnect throws if the connect failed, so the steps below run only on success,
            // while the log lines above run either way.
            client.EndConnect(ar);
			Receive (socket);
			isConnected = true;
            NetworkStatus._showDialog = true;
			// Login is sent again only for a reconnecting socket whose role has not logged out and
			// holds a 6-character randFlag.
			if (reConn && !Game.role.isLogout&&Game.role.randFlag!=null&&Game.role.randFlag.Length==6) {
				HandleMessage.SendLogin (Game.role.userId, Game.role.randFlag);
			}
		} catch(Exception e) { 
			Console.WriteLine(e.ToString()); 
            Game.addTis("连接socket失败");
		} 
	}

	// Receive the response from the remote device.   
    private void Receive(Socket client) {

        try {
			SocketObject so = new SocketObject();
            so.workSocket = client; 
			Game.addTis("接收socket成功");
			// Begin receiving the data from the remote device.   
			client.BeginReceive(so.buffer, 0, so.buffer.Length, 0,new AsyncCallback(ReceiveCallback), so);

		} catch (Exception e) {
			Console.WriteLine(e.ToString());
			Game.addTis("接收socket失败");
        }  

    }

	private void ReceiveCallback( IAsyncResult ar ) {

        try {
            // Retrieve the state object and the client socket   
            // from the asynchronous state object.   
            SocketObject so = (SocketObject)ar.AsyncState;  
            Socket client = so.workSocket;    

			isConnected = true;
            // Read data from the remote device.  
            int bytesRead = client.EndReceive(ar);
          
            if (bytesRead > 0) {  
				// A chunk that would overflow copyBuff drops the connection through the catch
				// below.
				if (bytesRead > copyBuff.Length - hasCopyLen) {
					throw new Exception("Received data exceeds buffer size");
				}
				Array.Copy(so.buffer,0,copyBuff,hasCopyLen,bytesRead);
				hasCopyLen = hasCopyLen +bytesRead;
				// While fewer bytes are held than the pending frame's size, the code keeps reading
				// before it parses anything.
				if(hasCopyLen<needCopyLen){
					client.BeginReceive(so.buffer,0, so.buffer.Length,0, new AsyncCallback(ReceiveCallback), so);
					Game.addTis("reRead:" + (bytesRead-4));
					return;
				}
				int tmpLen = 0;
				Game.addTis("bytesRead:" + (bytesRead-4));
                while (tmpLen < hasCopyLen) {
					if (tmpLen + 4 > hasCopyLen) {
						// The unparsed tail moves to copyBuff's start; its size is not known yet.
						hasCopyLen = hasCopyLen - tmpLen;
						Array.Copy(copyBuff, tmpLen, copyBuff, 0, hasCopyLen);
						needCopyLen = 0;
						client.BeginReceive(so.buffer,0, so.buffer.Length,0, new AsyncCallback(ReceiveCallback), so);
						return;
					}
					
                    // The length is big-endian: bytes 00 00 01 2C at tmpLen give 300, so that
                    // frame spans 304 bytes.
                    int length = copyBuff[tmpLen + 3] | copyBuff[tmpLen + 2] << 8 | copyBuff[tmpLen+1] << 16| copyBuff[tmpLen]<<24;
					// A negative length, or one whose frame can't fit in copyBuff, ends the
					// connection through the catch.
					if (length < 0 || length > copyBuff.Length - 4) {
						throw new Exception("Invalid message length: " + length);
					}
					needCopyLen=length;

					 int tstart = tmpLen+4;
					// Body not fully buffered yet: needCopyLen keeps its size, the frame moves to
					// copyBuff's start and the next read is appended to it.
					if(tstart+length>hasCopyLen){
						Game.addTis("returnRead:" + (bytesRead-4));
						hasCopyLen = hasCopyLen - tmpLen;
						Array.Copy(copyBuff, tmpLen, copyBuff, 0, hasCopyLen);
						client.BeginReceive(so.buffer,0, so.buffer.Length,0, new AsyncCallback(ReceiveCallback), so);
						return;
					}
					byte[] body = new byte[length];
					int bodyIndex = 0;
                    for (int j =  tstart; j < tstart + length; j++) {
                        body[bodyIndex] = copyBuff[j];
                        bodyIndex++;
                    }
                    // tmpLen moves past the header and body to the next frame's header, e.g. from
                    // 0 past a 300-byte body to 304.
                    tmpLen = tmpLen + length +4;
                    CMsg msg = Serializer.deserialize<CMsg>(body);
                    // Queued under the lock HandleMessage takes, as the queue is read on another thread.
                    lock (Game.listMsg) Game.listMsg.Add(msg);
					connSec = System.DateTime.Now.Ticks;
                }
				// Every buffered byte formed whole frames, so the buffer state is reset before the
				// next read.
				hasCopyLen = 0;
				needCopyLen = 0;
                copyBuff.Initialize();
				client.BeginReceive(so.buffer,0, so.buffer.Length,0, new AsyncCallback(ReceiveCallback), so);

            } else {
				// The server closed the connection: closed here too, the next send connects again.
				close();
			}
        } catch (Exception e) {
            Console.WriteLine(e.ToString());
			// Any parse or socket error closes the link.
			close();
        }   
    }

	public void SendMsg(int event1,int event2,IExtensible body){
		CMsg msg = new CMsg ();
		// Packs the two event codes as event1*100+event2, so 3 and 7 give 307; event2 must stay
		// under 100 for the code to be unambiguous.
		msg.evt = event1 * 100 + event2;
		if (body != null) {
			    msg.msgbody = Serializer.serialize (body);
		}
		Send (msg);
	}

	public void Send(CMsg msg){
		try {
            sendCount = sendCount + 1;
            // More than 30 sends within 2000 ms quit the application. Ticks are 100 ns, so
            // dividing by 10000 gives ms; e.g. a 31st send 1500 ms after sendOldTime quits, while
            // at 2500 ms the count restarts.
            if (sendCount > 30) {
                long tTime = System.DateTime.Now.Ticks;
                int tApart = (int)((tTime - sendOldTime) / 10000);
                if (tApart < 2000) {
                    UnityEngine.Application.Quit();
                    return;
                } else {
                    sendOldTime = tTime;
                    sendCount = 0;
                }

            }
			byte[] data = Serializer.serialize (msg);//返回一个字节数组
			byte[] destData = new byte[data.Length + 4];
			int length = data.Length;
            // Writes the same big-endian prefix that ReceiveCallback reads.
            destData[0] = (byte)((length & 0xFF000000) >> 24);
            destData[1] = (byte)((length & 0x00FF0000) >> 16);
            destData[2] = (byte)((length & 0x0000FF00) >> 8);
            destData[3] = (byte)(length & 0x000000FF);
            Array.Copy(data, 0, destData, 4, data.Length);
            socket.Send (destData); 
			data = null;
			destData = null;
		} catch(ArgumentNullException){
			UnityEngine.Debug.Log("Send to server Error.ArgumentNullException");
		} catch(SocketException){
			UnityEngine.Debug.Log("Send to server Error.SocketException");
			// Socket and other failures mark the link down and ask Game to reconnect, while a null
			// argument only logs.
			isConnected = false;
			Game.reConnection();
		} catch(Exception){
			UnityEngine.Debug.Log("Send to server Error.");
			isConnected = false;
			Game.reConnection();
		}
	}

	public void close(){
		isConnected = false;
        // Close(1) waits up to one second for queued data to be sent before closing.
        socket.Close(1);
	}

	
}
