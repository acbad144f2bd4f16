// Stands in for UnityEngine's yield instructions and WWW (answered by the in-process server stand-in).
using System;
using System.Collections;
using System.Text;
using UnityStandIn;

namespace UnityEngine {
	public class YieldInstruction {}

	public class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waiting;
		internal double resumeAt;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() {}
	}

	/// <summary>
	/// Unlike Unity, where isDone turns true only when the operation finishes, this stub reports
	/// every operation as already done, since the requests below complete inside the call that
	/// starts them.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get { return true; } }
	}

	public class WWW : CustomYieldInstruction, IDisposable {
		readonly byte[] m_Bytes;
		readonly string m_Error;
		/// <summary>
		/// Unlike Unity's WWW, which downloads in the background, the request is answered here by
		/// RestServer inside the constructor, so keepWaiting is always false.
		/// </summary>
		public WWW(string url) { m_Bytes = RestServer.Handle(url, null, out m_Error); }
		public override bool keepWaiting { get { return false; } }
		public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public string error { get { return m_Error; } }
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(m_Bytes);
				return t;
			}
		}
		public void Dispose() {}
	}
}

namespace UnityEngine.Networking {
	public class UploadHandler : IDisposable {
		internal byte[] data;
		public void Dispose() {}
	}
	public class UploadHandlerRaw : UploadHandler {
		public UploadHandlerRaw(byte[] data) { this.data = data; }
	}
	public class DownloadHandler : IDisposable {
		internal byte[] data;
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public void Dispose() {}
	}
	public class DownloadHandlerBuffer : DownloadHandler {}

	public class UnityWebRequest : IDisposable {
		readonly string m_Url;
		string m_Error;
		public UnityWebRequest(string url) { m_Url = url; }
		public string method { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public string error { get { return m_Error; } }
		public bool isNetworkError { get { return m_Error != null; } }
		/// <summary>
		/// Unlike Unity, the request is answered synchronously through RestServer inside Send, and
		/// the method property is ignored; isNetworkError is true for any error RestServer reports.
		/// </summary>
		public AsyncOperation Send() {
			byte[] r = RestServer.Handle(m_Url, uploadHandler != null ? uploadHandler.data : null, out m_Error);
			if (downloadHandler != null) downloadHandler.data = r;
			return new AsyncOperation();
		}
		public void Dispose() {}
	}
}
