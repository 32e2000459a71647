// Stand-in for the play-games service's real-time multiplayer rooms
// (GooglePlayGames.BasicApi.Multiplayer). Two running copies of the game on this machine meet over
// loopback TCP on port GAME_ROOM_PORT (default 47600): the first to ask for a quick game listens
// (host), the second connects. The guest's hello names the variant (room number); the host pairs
// only with the same variant and refuses others, and a refused guest tries again every second.
// Frames are a 4-byte big-endian length and the payload. Messages are delivered on the engine's
// frame loop (queued for the next frame); a closed socket is a peer that left. The service knows
// nothing of the game's messages.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		void OnRoomConnected(bool success);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
		void OnPeersDisconnected(string[] participantIds);
		void OnLeftRoom();
	}

	public class RealTimeMultiplayerClient
	{
		private const int DEFAULT_PORT = 47600;
		private const int MAX_FRAME = 1 << 20;
		private const string HELLO = "ROOM ";
		private const string ACCEPTED = "OK";
		private const string REFUSED = "REFUSED";

		private readonly object _lock = new object();
		private RealTimeMultiplayerListener _listener;
		private volatile int _session;
		private TcpListener _host;
		private TcpClient _peer;
		private NetworkStream _stream;

		/// <summary>
		/// minOpponents and maxOpponents are ignored and exactly one peer is ever paired, where the
		/// real service matches players by those counts; OnRoomConnected(false) is never called
		/// here, unlike the real service, which reports a failed room setup that way.
		/// </summary>
		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			_close();
			_listener = listener;
			int session;
			lock(_lock)	session = ++_session;
			Debug.Log("PLAY GAMES ROOM QUICK GAME variant " + variant + " on port " + _port());

			Thread joinThread = new Thread(() => _join(session, variant));
			joinThread.IsBackground = true;
			joinThread.Start();
		}

		/// <summary>
		/// The reliable flag is ignored: every message goes over TCP, so none is dropped the way
		/// the real service may drop unreliable ones, and the receiver always hears isReliable as
		/// true.
		/// </summary>
		public void SendMessageToAll(bool reliable, byte[] data)
		{
			int session;
			lock(_lock)
			{
				session = _session;
				if(_stream == null)	return;
				try
				{
					_writeFrame(_stream, data);
					return;
				}
				catch(Exception)
				{
				}
			}
			_peerLost(session);
		}

		public void LeaveRoom()
		{
			RealTimeMultiplayerListener listener = _listener;
			_close();
			if(listener == null)	return;

			Debug.Log("PLAY GAMES ROOM LEAVE");
			EngineHost.RunNextFrame(() => listener.OnLeftRoom());
		}

		private static int _port()
		{
			int port;
			string setting = Environment.GetEnvironmentVariable("GAME_ROOM_PORT");
			return int.TryParse(setting, out port) ? port : DEFAULT_PORT;
		}

		// Delivers to the listener only while the room it belongs to is still the current one.
		private void _post(int session, Action<RealTimeMultiplayerListener> roomEvent)
		{
			EngineHost.RunNextFrame(() =>
			{
				if(session == _session && _listener != null)	roomEvent(_listener);
			});
		}

		private void _close()
		{
			lock(_lock)
			{
				_session++;
				_listener = null;
				if(_host != null)	_host.Stop();
				if(_peer != null)	_peer.Close();
				_host = null;
				_peer = null;
				_stream = null;
			}
		}

		private void _peerLost(int session)
		{
			lock(_lock)
			{
				if(session != _session || _peer == null)	return;
				_peer.Close();
				_peer = null;
				_stream = null;
			}
			_post(session, listener => listener.OnPeersDisconnected(new string[] { "peer" }));
		}

		#region socket thread
		private void _join(int session, uint variant)
		{
			int port = _port();
			while(session == _session)
			{
				TcpListener host = new TcpListener(IPAddress.Loopback, port);
				try
				{
					host.Start();
				}
				catch(SocketException)
				{
					host = null;
				}

				if(host != null)
				{
					_hostRoom(session, variant, host);
					return;
				}

				TcpClient guest = new TcpClient();
				try
				{
					guest.Connect(IPAddress.Loopback, port);
					NetworkStream stream = guest.GetStream();
					_writeFrame(stream, Encoding.UTF8.GetBytes(HELLO + variant));
					guest.ReceiveTimeout = 5000;
					byte[] answer = _readFrame(stream);
					if(answer != null && Encoding.UTF8.GetString(answer) == ACCEPTED)
					{
						_paired(session, guest, "host");
						return;
					}
				}
				catch(Exception)
				{
				}
				guest.Close();
				Thread.Sleep(1000);
			}
		}

		private void _hostRoom(int session, uint variant, TcpListener host)
		{
			lock(_lock)
			{
				if(session != _session)
				{
					host.Stop();
					return;
				}
				_host = host;
			}

			while(session == _session)
			{
				TcpClient guest;
				try
				{
					guest = host.AcceptTcpClient();
				}
				catch(Exception)
				{
					return;
				}

				try
				{
					guest.ReceiveTimeout = 5000;
					NetworkStream stream = guest.GetStream();
					byte[] hello = _readFrame(stream);
					bool isSameRoom = hello != null && Encoding.UTF8.GetString(hello) == HELLO + variant;
					_writeFrame(stream, Encoding.UTF8.GetBytes(isSameRoom ? ACCEPTED : REFUSED));
					if(isSameRoom)
					{
						lock(_lock)
						{
							if(_host == host)	_host = null;
						}
						host.Stop();
						_paired(session, guest, "guest");
						return;
					}
				}
				catch(Exception)
				{
				}
				guest.Close();
			}
		}

		private void _paired(int session, TcpClient peer, string peerId)
		{
			NetworkStream stream;
			lock(_lock)
			{
				if(session != _session)
				{
					peer.Close();
					return;
				}
				peer.NoDelay = true;
				peer.ReceiveTimeout = 0;
				_peer = peer;
				_stream = stream = peer.GetStream();
			}
			_post(session, listener => listener.OnRoomConnected(true));

			while(true)
			{
				byte[] data;
				try
				{
					data = _readFrame(stream);
				}
				catch(Exception)
				{
					data = null;
				}
				if(data == null)	break;
				// Sender IDs are the fixed strings "host" and "guest", and "peer" on disconnect,
				// not the participant IDs the real service gives.
				_post(session, listener => listener.OnRealTimeMessageReceived(true, peerId, data));
			}
			_peerLost(session);
		}

		private static void _writeFrame(Stream stream, byte[] data)
		{
			byte[] frame = new byte[4 + data.Length];
			frame[0] = (byte)(data.Length >> 24);
			frame[1] = (byte)(data.Length >> 16);
			frame[2] = (byte)(data.Length >> 8);
			frame[3] = (byte)data.Length;
			Buffer.BlockCopy(data, 0, frame, 4, data.Length);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		// null when the other side closed.
		private static byte[] _readFrame(Stream stream)
		{
			byte[] header = _readExactly(stream, 4);
			if(header == null)	return null;
			int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
			if(length < 0 || length > MAX_FRAME)	return null;
			return _readExactly(stream, length);
		}

		private static byte[] _readExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int offset = 0;
			while(offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if(read <= 0)	return null;
				offset += read;
			}
			return buffer;
		}
		#endregion
	}
}
