/*
 * Runs one billing exchange at a time over an asynchronous binary socket: a free-gift check, a
 * purchase request or a purchase result. Each public entry point stores its arguments, sets
 * _currentProcess and the close callback, then calls Connect. OnConnet sends the packet that fits
 * the process and vendor, and OnReceive reassembles and handles the reply. While no server info is
 * cached, the first connection goes to a fixed gateway on a vendor port; its 265 reply caches the
 * server address and closes, and OnClose reconnects there. Once a reply sets Process.Close,
 * OnClose sets _done and Update invokes the callback once.
 */
using UnityEngine;
using System;
using Network;
using AsyncSocket;

public class NetworkGO : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last NetworkGO to wake becomes the instance.
	/// </summary>
	public static NetworkGO instance = null;
	public delegate void CloseDele();
	
	/// <summary>
	/// Gateway addresses, used only while _serverInfo is null; IsForRalratiaBuild picks the second
	/// one.
	/// </summary>
	private const string TestIP = "203.0.113.10";
	private const string RealIP = "203.0.113.20";
	
	/// <summary>
	/// Gateway port per vendor; Connect falls back to the SKT port for a vendor that matches no
	/// branch.
	/// </summary>
	private const Int32 IOS_Port		= 17080;
	private const Int32 GN_AN_Port		= 17081;
	private const Int32 KT_Port			= 17082;
	private const Int32 LGU_Port		= 17083;
	private const Int32 SKT_Port		= 17084;
	
	/// <summary>
	/// Awake assigns only SALE_CODE_ANDROID (premium) and SALE_CODE_ANDROID_FREE (free), and the
	/// chosen code goes into every request packet.
	/// </summary>
	public enum SelCode : int
	{
		SALE_CODE_NONE = 0,        
		SALE_CODE_FULL = 1,
		SALE_CODE_DC = 2,
		SALE_CODE_FREE = 3,
		SALE_CODE_BIGI = 4,
		SALE_CODE_W2P = 5,
		SALE_CODE_LIMITED = 6, 
		SALE_CODE_APP_STORE = 7, 
		SALE_CODE_LGT_FREE_PAY = 8,
		SALE_CODE_TRIAL = 9,       
		SALE_CODE_ANDROID = 10,        //프리미엄 유료
		SALE_CODE_ANDROID_FREE = 14,   //프리미엄 무료
		SALE_CODE_ANDROID_TRIAL_CHANGE_FORMAL = 33,
		SALE_CODE_ANDROID_TRIAL_FORMAL = 34,
		SALE_CODE_MAX ,
	};
	
	/// <summary>
	/// Order matters: OnConnet treats every value below Android as a carrier vendor that identifies
	/// the user by phone number in gift checks.
	/// </summary>
	public enum Vendor : int {
		SKT = 0,
		KT = 1,
		LGU = 2,
		Android = 3,
		iOS = 4
	};

	/// <summary>
	/// Close means the reply is handled, so OnClose finishes the exchange instead of reconnecting.
	/// </summary>
	public enum Process : int {
		ItemRequest = 0,
		ItemResult = 1,
		CheckGift = 2,
		Close
	};
	
	/// <summary>
	/// _retMessage stays null on success; callers read it, _retBuySeq and _retGiftValue from inside
	/// the close callback.
	/// </summary>
	string _retMessage;
	public string retMessage { get { return _retMessage; } }
	int _retBuySeq = 0;
	public int retBuySeq { get { return _retBuySeq; } }
	int _retGiftValue = 0;
	public int retGiftValue { get { return _retGiftValue; } }
	/// <summary>
	/// Replaced by each entry point and cleared by Update right after it is invoked.
	/// </summary>
	public CloseDele _deleClose = null;
	
	AsyncSocketInterface _sock;
	
	Process _currentProcess;
	public Process currentProcess { get { return _currentProcess; } }
	
	/// <summary>
	/// Cached from the gateway's 265 reply and never cleared, so later exchanges connect straight
	/// to it on socket id 1.
	/// </summary>
	Network.GV_Packet.SCGetServerInfo _serverInfo;
	
		
	public Vendor _vendor;
	string _phoneNumber;
	string _phoneModel;
	string _UUID;
	string _UDID;
	string _gameVer;  
		
	string _itemName;        
	string _itemPayCode;     
	int	   _itemPrice;       
	string _lvStage;         
	int	   _curSlot;         
	int    _gameID;             
	int    _itemSeq;     
	int    _itemNameSeq;     
	byte   _saleCode;        
	byte   _result;        
	int    _errCode; 
	int    _subErrCode; 

	string _appID;
	byte   _companyCode;

	/// <summary>
	/// Socket whose events still count: 0 for the gateway, 1 for the server, and -1 after an
	/// intentional close so that a late OnError is ignored.
	/// </summary>
	int _currentSocket = -1;
		
	/// <summary>
	/// Reassembly state for a reply that arrives over several receive events; _packetEnded is true
	/// between packets.
	/// </summary>
	byte[] _packet;
	int _packetLength;
	bool _packetEnded = true;
	
	void Awake() {
		instance = this;
		useGUILayout = false;
		DontDestroyOnLoad(this);
			_phoneNumber = RalratiaADBinding.getPhoneNumber();
			_phoneModel = SystemInfo.deviceModel;
			_UUID = RalratiaADBinding.getAndroidID();
			_UDID = RalratiaADBinding.getDeviceID();
			_gameVer = InterScene.Instance.settings.VersionName;
		
		// The platform picks the vendor and the app id sent on connect; the GP platform leaves the
		// app id empty.
		if (InterScene.Instance.settings.Platform == Platform.GP) {		//GP
			_vendor = Vendor.Android;
			_appID = string.Empty;
		}
		else if (InterScene.Instance.settings.Platform == Platform.SK) {	//SK
			_vendor = Vendor.SKT;
			if (false == InterScene.Instance.settings.IsPremium)//free
				_appID = "YOUR_SKT_FREE_APP_ID"; 
			else//premium
				_appID = "YOUR_SKT_PREMIUM_APP_ID"; 
		}
		else if (InterScene.Instance.settings.Platform == Platform.KT) {
			_vendor = Vendor.KT;
			if (false == InterScene.Instance.settings.IsPremium)//free
				_appID = "YOUR_KT_FREE_APP_ID";
			else//premium
				_appID = "YOUR_KT_PREMIUM_APP_ID";
		}
		else if (InterScene.Instance.settings.Platform == Platform.LG) {
			_vendor = Vendor.LGU;
			if (false == InterScene.Instance.settings.IsPremium)//free
				_appID = "YOUR_LGU_FREE_APP_ID";
			else//premium
				_appID = "YOUR_LGU_PREMIUM_APP_ID";
		}

		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - Awake() Use Test server=" + !InterScene.Instance.settings.IsForRalratiaBuild);
		
		if (true == InterScene.Instance.settings.IsPremium)	//premium
			_saleCode = (byte)SelCode.SALE_CODE_ANDROID; 
		else 											//free
			_saleCode = (byte)SelCode.SALE_CODE_ANDROID_FREE; 
		
		// Domestic and overseas builds register under different game ids in every packet.
		if (InterScene.Instance.settings.IsDomestic)	//국내
			_gameID = 18127;
		else 											//해외
			_gameID = 20254;
		
		_deleClose = null;
	}
	
	/// <summary>
	/// Pumps the socket, then runs the close callback once _done is set and clears both, so each
	/// exchange reports exactly once.
	/// </summary>
	void Update() {
		if(_sock!=null) {
			_sock.Update();
		}
		if(_done) {
			if(_deleClose!=null) {
				_deleClose();
				_deleClose = null;
			}
			_done = false;
		}
	}
	bool _done = false;
	
	/// <summary>
	/// Each call replaces _sock with a new client: id 1 to the cached server, or id 0 to the
	/// gateway at the vendor's port.
	/// </summary>
	void Connect() {
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - Connect()");
		
		if (_serverInfo != null) {
			CreateSocket(1);
			_sock.Connect(_appID, _serverInfo.IP, _serverInfo.Port);
		} else {
			CreateSocket(0);
			UInt16 port = SKT_Port;
			// Example: Vendor.KT connects to 17082; a vendor that matches no branch keeps the SKT
			// default 17084.
			if (_vendor == Vendor.SKT)
				port = SKT_Port;
			else if	(_vendor == Vendor.KT)
				port = KT_Port;
			else if (_vendor == Vendor.LGU)
				port = LGU_Port;
			else if	(_vendor == Vendor.Android)
				port = GN_AN_Port;
			else if (_vendor == Vendor.iOS)
				port = IOS_Port;
			if(!InterScene.Instance.settings.IsForRalratiaBuild) {
				UnityEngine.Debug.Log(_appID+":"+Gateway(TestIP)+":"+port);
				_sock.Connect(_appID, Gateway(TestIP), port);
			} else {
				UnityEngine.Debug.Log(_appID+":"+Gateway(RealIP)+":"+port);
				_sock.Connect(_appID, Gateway(RealIP), port);
			}
		}
	}
	
	/// <summary>
	/// The gateway's address: the setting BILLING_GATEWAY where it is given (127.0.0.1 for runs and
	/// tests, where the billing stand-in listens), else the fixed one.
	/// </summary>
	static string Gateway(string fixedIP) {
		return Environment.GetEnvironmentVariable("BILLING_GATEWAY") ?? fixedIP;
	}

	/// <summary>
	/// Hooks all five socket events to this object and records the id as current, which OnError
	/// compares against.
	/// </summary>
	void CreateSocket(Int32 id) {
		_sock = new AsyncSocketClient(id);
		_sock.OnConnet += new AsyncSocketConnectEventHandler(OnConnet);
		_sock.OnClose += new AsyncSocketCloseEventHandler(OnClose);
		_sock.OnSend += new AsyncSocketSendEventHandler(OnSend);
		_sock.OnReceive += new AsyncSocketReceiveEventHandler(OnReceive);
		_sock.OnError += new AsyncSocketErrorEventHandler(OnError);
		_currentSocket = id;
	}
	
	// Check Free Gift
	public void CheckGift(CloseDele deleClose) {
		_done = false;
		_deleClose = deleClose;
		// Reset so that a failed check reports a gift value of 0.
		_retGiftValue = 0;
		_retMessage = null;
		_currentProcess = Process.CheckGift;
		Connect();
	}
	
	// GB Payment
	/*
	 * @retBuySeq : Save this value to PlayerPrefs. when use after purchase
	 * @deleClose : Close callback delgate. Check _retMessage when get callback
	 */
	public void BuyItemRequest(Int32 itemSeq, Int32 itemNameSeq, string itemName, string itemPayCode, Int32 itemPrice, string lvStage, Int32 curSlot, CloseDele deleClose) {
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemRequest()");
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemRequest() Use Test server=" + !InterScene.Instance.settings.IsForRalratiaBuild);

		_itemSeq = itemSeq;
		_itemNameSeq = itemNameSeq;
		_itemName = itemName;
		_itemPayCode = itemPayCode;
		_itemPrice = itemPrice;
		_lvStage = lvStage;
		_curSlot = curSlot;
		// Reloads the sequence saved by TStoreSucceeded, or 0 if none, and sends it with the
		// request; a 533 reply replaces it.
		_retBuySeq = PlayerPrefs.GetInt("RBS", 0);
		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		_currentProcess = Process.ItemRequest;
		Connect();
	}

	/// <summary>
	/// Stores _retBuySeq under the same RBS key that BuyItemRequest reads, so the next request
	/// carries it.
	/// </summary>
	public void TStoreSucceeded() {
		// save tstore result to check tstore result or not
		PlayerPrefs.SetInt("RBS", _retBuySeq);
	}

	/*
	 *  send purchase result ... 
	 */
	public void BuyItemResult(byte result, Int32 errCode, Int32 subErrCode, CloseDele deleClose) {
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemResult()");
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemResult() Use Test server=" + !InterScene.Instance.settings.IsForRalratiaBuild);

		// The result packet for carrier vendors also carries the _retBuySeq left by the last 533
		// reply.
		_result = result;
		_errCode = errCode;
		_subErrCode = subErrCode;
		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		_currentProcess = Process.ItemResult;
		Connect();
	}	
	
	/// <summary>
	/// Store variant: it only refreshes item details and reuses Process.ItemResult, for which
	/// OnConnet sends CSBuyItemReg to Android and iOS vendors.
	/// </summary>
	public void BuyItemResultGB(string itemName, string itemPayCode, Int32 itemPrice, string lvStage, Int32 curSlot, CloseDele deleClose) {
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemResultGB()");
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - BuyItemResultGB() Use Test server=" + !InterScene.Instance.settings.IsForRalratiaBuild);

		_itemName = itemName;
		_itemPayCode = itemPayCode;
		_itemPrice = itemPrice;
		_lvStage = lvStage;
		_curSlot = curSlot;

		UnityEngine.Debug.Log("_itemName = " + _itemName);
		UnityEngine.Debug.Log("_itemPayCode = " + _itemPayCode);
		UnityEngine.Debug.Log("_itemPrice = " + itemPrice);
		UnityEngine.Debug.Log("_lvStage = " + _lvStage);
		UnityEngine.Debug.Log("_curSlot = " + _curSlot);
		
		_done = false;
		_deleClose = deleClose;
		_retMessage = null;
		_currentProcess = Process.ItemResult;
		Connect();
	}	
	
	void OnReceive(object sender, AsyncSocketReceiveEventArgs e) {
		
		UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - OnReceive()");

		// The header length covers the whole packet, so the first chunk of a packet may not be
		// longer than it.
		short headerLength = GV_Packet.GetLengthFromHeader(e.ReceiveData);
		
		if (_packetEnded)
		{
			// Example: the header says 100 and 60 bytes arrive; the buffer is 100 long,
			// _packetLength is 60 and the method waits. A next chunk of 40 completes the packet,
			// while one of 50 is dropped as malformed.
			if (headerLength <= 0 || e.ReceiveBytes > headerLength)
			{
				DropMalformedPacket();
				return;
			}
			_packet = new byte[headerLength];
			Array.Copy(e.ReceiveData, 0, _packet, 0, e.ReceiveBytes);
	                _packetLength = e.ReceiveBytes;
	                if (headerLength != e.ReceiveBytes) 
				{
		                        _packetEnded = false;
					return;
				}
		}
		else
		{
	                // A continuation chunk must fit in the space left in the buffer.
	                if (_packet == null || e.ReceiveBytes > _packet.Length - _packetLength)
	                {
	                        DropMalformedPacket();
	                        return;
	                }
	                Array.Copy(e.ReceiveData, 0, _packet, _packetLength, e.ReceiveBytes);
	                _packetLength += e.ReceiveBytes;
	                if (_packetLength != _packet.Length) 
	                   return;
	                _packetEnded = true;
		}
		// 다 받았으니까 처리
		
		Int16 cmd = GV_Packet.GetCommandFromHeader(_packet);
		SByte ack = GV_Packet.GetAckFromHeader(_packet);

		UnityEngine.Debug.Log("Length = "+_packet.Length+
		                      " Command = "+cmd.ToString("X")+
		                      " Ack = "+ack);

		// On a non-success ack, the message is the vendor text from GetErrorString, or null when
		// it has none.
		if (ack != (SByte)GV_Packet.ACK_TYPE.ACK_SUCCESS) {	// 에러 패킷 받으면 해당 에러 처리하고 끊음
			_retMessage = GetErrorString(ack);
			_sock.Close();
		} else {
			// Every handled command except 265 sets Process.Close, so OnClose fires the callback.
			// A 265 reply leaves the process open so OnClose reconnects to the new server. Unknown
			// commands leave the socket open.
			switch (cmd) {
			case GV_Packet.PG_SC_GET_EXCEPTION_MESSAGE :
				Network.GV_Packet.SCGetExceptionMessage emPacket = new Network.GV_Packet.SCGetExceptionMessage(_packet);
				_retMessage = emPacket.Message;
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			case GV_Packet.PG_SC_GET_SERVER_INFO_V1 :
				_serverInfo = new Network.GV_Packet.SCGetServerInfo(_packet);
				_currentSocket = -1;
				_sock.Close();			
				break;
			case GV_Packet.PG_SC_BUY_ITEM_ANDROID_REQUEST_V3 :
				Network.GV_Packet.SCBuyItemAndroidRequest buyItemRequestPacket = new Network.GV_Packet.SCBuyItemAndroidRequest(_packet);
				_retBuySeq = buyItemRequestPacket.BuySeq;
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			case GV_Packet.PG_SC_BUY_ITEM_ANDROID_RESULT_V3 :
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			case GV_Packet.PG_SC_BUY_ITEM_REG_V3:
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			case GV_Packet.PG_SC_REQUEST_GIFT:
				Network.GV_Packet.SCRequestGift giftPacket = new Network.GV_Packet.SCRequestGift(_packet);
				_retGiftValue = giftPacket.gift_value;
				_currentProcess = Process.Close;
				_currentSocket = -1;
				_sock.Close();
				break;
			}
		}
	}
	/// <summary>
	/// Resets reassembly so the next packet starts fresh, and closes with Process.Close so the
	/// callback still fires, carrying the error message.
	/// </summary>
	private void DropMalformedPacket() {
		_packetEnded = true;
		_packet = null;
		_packetLength = 0;
		_retMessage = "네트워크 에러";
		_currentProcess = Process.Close;
		_currentSocket = -1;
		_sock.Close();
	}
	/// <summary>
	/// Ignores errors from a socket that is no longer current; otherwise the callback fires on the
	/// next Update with the error message.
	/// </summary>
	void OnError(object sender, AsyncSocketErrorEventArgs e) {
		if(_currentSocket == e.ID) {
			_retMessage = "네트워크 에러";
			_done = true;
			_sock = null;
		}
	}
	/// <summary>
	/// Runs for both the gateway and the server connection, so the same request goes to whichever
	/// one _sock reaches. Store vendors send only the registration for ItemResult and send nothing
	/// for ItemRequest.
	/// </summary>
	void OnConnet(object sender, AsyncSocketConnectionEventArgs e) {
		if (_currentProcess == Process.CheckGift) {
			// SKT, KT and LGU are numbered below Android and send the phone number; Android and
			// iOS send the Android ID.
			if (_vendor < Vendor.Android)
				_sock.Send(EncodePacket((new GV_Packet.CSRequestGift(_phoneNumber, _gameID, _saleCode)).Packet));
			else
				_sock.Send(EncodePacket((new GV_Packet.CSRequestGift(_UUID, _gameID, _saleCode)).Packet));
		} else if ( _vendor == Vendor.SKT || _vendor == Vendor.KT || _vendor == Vendor.LGU ) {
			switch (_currentProcess) {
			case Process.ItemRequest :
				UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - Send : CSBuyItemAndroidRequest");
				_sock.Send(EncodePacket((new GV_Packet.CSBuyItemAndroidRequest(
				_UUID, _phoneNumber, _UDID, _phoneModel, _gameVer, 
				_saleCode, _gameID, 
				_itemName, 
				_itemPayCode, _itemPrice, _lvStage, _curSlot, 
				_retBuySeq)).Packet));
				break;
			case Process.ItemResult :
				UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - Send : CSBuyItemTStoreResult");				
				_sock.Send(EncodePacket((new GV_Packet.CSBuyItemAndroidResult(
				_UUID, _phoneNumber, _UDID, 
				_gameID, _retBuySeq, 
				_result, 
				_errCode, _subErrCode)).Packet));
				break;
			}
		} else if( _vendor == Vendor.Android || _vendor == Vendor.iOS) {
			switch(_currentProcess) {
			case Process.ItemResult:
					UnityEngine.Debug.Log("[UNITY] NetworkGO.cs - Send : CSBuyItemReg");
					_sock.Send(EncodePacket((new GV_Packet.CSBuyItemReg(
						_UUID, _phoneNumber, _UDID, _phoneModel, 
						_gameID, 
						_itemName, 
						_itemPrice, _itemPayCode, 
						_saleCode, _appID, _gameVer, _lvStage, _curSlot,
						_companyCode)).Packet));	
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// A close while the process is still open follows the gateway's 265 reply, so this reconnects
	/// to the server; it needs _serverInfo set.
	/// </summary>
	void OnClose(object sender, AsyncSocketConnectionEventArgs e) {
		if (_currentProcess != Process.Close) {
			CreateSocket(1);
			_sock.Connect(_appID, _serverInfo.IP, _serverInfo.Port);
		}
		else {
			_done = true;
			_sock = null;
			_currentSocket = -1;
		}
	}
	
	void OnSend(object sender, AsyncSocketSendEventArgs e) {}
	
	// ERROR CODE = Network.GV_Packet.ACK_TYPE;
	public string GetErrorString(int ack) {	// null이면 ack 받기
		string ret = null;
		switch (_vendor) {
		case Vendor.SKT:
			switch (ack) {
			case -1: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";break;
			case -2: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";break;
			case -3: ret = "요청하신 데이터가 없습니다.";break;
			case -6: ret = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";break;
			case -7: ret = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";break;
			}
			break;
		case Vendor.KT :
			switch (ack) {
			case -1: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";break;
			case -2: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";break;
			case -3: ret = "요청하신 데이터가 없습니다.";break;
			case -6: ret = "고객님은 월 구매한도로 인해 현재 사용이 불가하니, 다음달에 다시 이용하시기 바랍니다.";break;
			case -7: ret = "고객님은 일 구매한도로 인해 현재 사용이 불가하니, 내일 다시 이용하시기 바랍니다.";break;
			}
			break;
		case Vendor.LGU :
			switch (ack) {
			case -1: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-1)";break;
			case -2: ret = "현재 네트워크 접속이 원활하지 않습니다. 잠시 후 다시 이용 바랍니다. (-2)";break;
			case -3: ret = "요청하신 데이터가 없습니다.";break;
			case -6: ret = "고객님은 구매 한도로 인해 구매가 불가능합니다.";break;
			case -7: ret = "고객님은 구매 한도로 인해 구매가 불가능합니다.";break;
			case -8: ret = "LGT임직원은 사용이 불가함을 양해바랍니다.문의처 support@billing-help.example";break;
			case -9: ret = "펌웨어 업그레이드 이후 사용하세요";break;
			case -10: ret = "정보료 상한금액이 초과되었습니다. 고객센터 [휴대폰:114/일반전화:1588-0010]";break;
			}
			break;
		}
		
		if (ret == null)
			_sock.Send(EncodePacket((new GV_Packet.CSGetExceptionMessage(_gameID, ack)).Packet));
		else {
			_currentProcess = Process.Close;
			_currentSocket = -1;
			_sock.Close();
		}
		
		return ret;
	}
	/// <summary>
	/// Only KT packets are Base64 encoded; other vendors get the bytes as built.
	/// </summary>
	public byte[] EncodePacket(byte[] packet) {
		if (_vendor == Vendor.KT)
			return Network.GV_Packet.EncodeBase64(packet);
		return packet;
	}
}
