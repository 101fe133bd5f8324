/*
 * Shared state for one socket connection that can act as server or client: the connected flag,
 * pairs of server and client event flags, the current Socket, a fixed receive buffer, a text
 * builder and a queue of received byte arrays. Every member is a property over a private field
 * with no logic, so other code sets the flags and reads them back, fills the buffer and builder,
 * and enqueues and dequeues chunks. The queue is a ConcurrentQueue, so a receiving thread can
 * enqueue while another thread dequeues without taking a lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.Sockets;
using UnityEngine;
using System.Text;
public class SocketData {

   	/// <summary>
   	/// Plain bool fields with no locking; each flag stays set until other code resets it.
   	/// </summary>
   	private bool mIfConnect;
	/// <summary>
	/// Server-side outcome flags for connect success, receive failure, send failure and send
	/// success, mirrored by the four client-side fields below.
	/// </summary>
	private bool mIfServerConnectSuccessEvent;
	private bool mIfServerReceiveFailEvent;
	private bool mIfServerSendFailEvent;
	private bool mIfServerSendSuccessEvent;
	private bool mIfClientConnectSuccessEvent;
	private bool mIfClientReceiveFailEvent;
	private bool mIfClientSendFailEvent;
	private bool mIfClientSendSuccessEvent;
	
	/// <summary>
	/// Receive buffer capacity in bytes, equal to ComData's limit.
	/// </summary>
	public const int mMAX_RECEIVE_BYTES_SIZE= 30003;

	private byte[] mReceiveBytes = new byte[mMAX_RECEIVE_BYTES_SIZE];
		
	public bool ifConnect
	{
		get
		{
			return mIfConnect;
		}
		set
		{
			mIfConnect = value;
		}
	}

	public bool ifServerConnectSuccessEvent
	{
		get
		{
			return mIfServerConnectSuccessEvent;
		}
		set
		{
			mIfServerConnectSuccessEvent = value;
		}
	}

	public bool ifServerReceiveFailEvent
	{
		get
		{
			return mIfServerReceiveFailEvent;
		}
		set
		{
			mIfServerReceiveFailEvent = value;
		}
	}

	public bool ifServerSendFailEvent
	{
		get
		{
			return mIfServerSendFailEvent;
		}
		set
		{
			mIfServerSendFailEvent = value;
		}
	}

	public bool ifServerSendSuccessEvent
	{
		get
		{
			return mIfServerSendSuccessEvent;
		}
		set
		{
			mIfServerSendSuccessEvent = value;
		}
	}

	public bool ifClientConnectSuccessEvent
	{
		get
		{
			return mIfClientConnectSuccessEvent;
		}
		set
		{
			mIfClientConnectSuccessEvent = value;
		}
	}

	public bool ifClientReceiveFailEvent
	{
		get
		{
			return mIfClientReceiveFailEvent;
		}
		set
		{
			mIfClientReceiveFailEvent = value;
		}
	}

	public bool ifClientSendFailEvent
	{
		get
		{
			return mIfClientSendFailEvent;
		}
		set
		{
			mIfClientSendFailEvent = value;
		}
	}

	public bool ifClientSendSuccessEvent
	{
		get
		{
			return mIfClientSendSuccessEvent;
		}
		set
		{
			mIfClientSendSuccessEvent = value;
		}
	}

	/// <summary>
	/// Null until assigned, since the field has no initializer.
	/// </summary>
	private Socket mCurrentSocket;

	public Socket currentSocket
	{
		get
		{
			return mCurrentSocket;
		}
		set
		{
			mCurrentSocket = value;
		}
	}
	   
	/// <summary>
	/// The setter may replace the buffer with an array of a different length.
	/// </summary>
	public byte[] receiveBytes
	{
		get
		{
			return mReceiveBytes;
		}
		set
		{
			mReceiveBytes = value;
		}
	}
		
	private StringBuilder mReceiveStr = new StringBuilder();

	/// <summary>
	/// Only a getter, but callers change the shared builder's contents directly.
	/// </summary>
	public StringBuilder receiveBuilder
	{
		get
		{
			return mReceiveStr; 
		}
	}
		
	/// <summary>
	/// ConcurrentQueue lets TryDequeue and Enqueue run on different threads with no external lock.
	/// </summary>
	private ConcurrentQueue<byte[]> mReceiveBytesQueue = new ConcurrentQueue<byte[]>();

	public ConcurrentQueue<byte[]> receiveBytesQueue
	{
		get
		{
			return mReceiveBytesQueue; 
		}
	}
}
