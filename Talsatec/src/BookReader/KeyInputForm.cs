/*
 * Activates a product key. The user types a key, and OK swaps to the activating panel and moves
 * the work to a thread-pool thread, which reads the machine's UUID through WMI and POSTs the key
 * and that fingerprint as form data. The reply is read in an async callback and handed to the UI
 * thread with BeginInvoke, where its text decides the outcome: a known error string closes with
 * Cancel or returns to key entry, and any other non-empty text becomes Password and closes with
 * OK. Cancel on either panel aborts a pending request through mActivateRequest, a field the
 * worker, the callback and the UI thread all touch.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Net;
using System.Text;
using System.Management;
namespace Talsatec.BookReader
{
	public partial class KeyInputForm : Form
	{
		/// <summary>
		/// Null until OK is clicked; kept as a field so that cancel can abort it.
		/// </summary>
		private WebRequest mActivateRequest;

		/// <summary>
		/// Holds the server's reply after a successful activation and stays empty otherwise.
		/// </summary>
		public string Password { get; private set; }

		public KeyInputForm()
		{
			InitializeComponent();
			
			// initialize values
			Password = "";

			// initialize members
			mActivateRequest = null;
		}

		private void mOkButton_Click(object sender, System.EventArgs e)
		{
			// bring progress panel to front
			mActivatingPanel.BringToFront();
			// Stays disabled while a request is pending; only the invalid-key reply enables it
			// again.
			mOkButton.Enabled = false;
			string hardwareHash = "";


			// The WMI query and the request-stream write block, so they run here rather than on
			// the UI thread.
			ThreadPool.QueueUserWorkItem(
				delegate(object w)
				{
					try
					{
						ManagementClass managementClass = new
							ManagementClass("Win32_ComputerSystemProduct");
						ManagementObjectCollection instances = managementClass.GetInstances();
						if (instances.Count == 0)
						{
							MessageBox.Show(
								"Could not retrieve unique hardware identifier.",
								"Error",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error );

							this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
							this.Close();
						}
						foreach (ManagementObject manObject in instances)
						{
							// If several products are returned, the last one's UUID wins; the as
							// cast leaves the fingerprint null if the property is not a string.
							hardwareHash = manObject["UUID"] as string;
						}
						//
						// make an HTTP request to the activation page
						// send the key and the unique fingerprint with the request
						//

						
						mActivateRequest = WebRequest.Create("http://www.activation.example/licensing/activate.php");
						mActivateRequest.Method = "POST";
						(mActivateRequest as HttpWebRequest).ContentType = "application/x-www-form-urlencoded";
						// For example, key ABC and fingerprint U1 give the body
						// key=ABC&fingerprint=U1.
						string requestContent = "key=" + mKeyTextBox.Text + "&fingerprint=" + hardwareHash;
						
						// convert content to byte stream
						byte[] requestData = Encoding.UTF8.GetBytes(requestContent);
                        // set content-length
						mActivateRequest.ContentLength = requestContent.Length;
						
						// write POST data
						using(Stream requestStream = mActivateRequest.GetRequestStream())
						{
							requestStream.Write(requestData, 0, requestData.Length);
						}
						
						// begin async activate request
            
						// get async result
                        IAsyncResult result = mActivateRequest.BeginGetResponse(
                            delegate(IAsyncResult r)
                            {
                                // Only a completed result is processed; otherwise the callback
                                // does nothing.
                                if (r.IsCompleted)
                                {
                                    // retrieve response from result
                                    WebResponse response;
                                    try
                                    {
                                        response = mActivateRequest.EndGetResponse(r);
                                    }
                                    catch (WebException)
                                    {
                                        // A WebException, including the one Abort causes after
                                        // Cancel, ends the callback with the form left as it is.
                                        return;
                                    }

                                    // process response stream
                                    Stream responseStream = response.GetResponseStream();
                                    StreamReader streamReader = new StreamReader(responseStream);

                                    string responseData = streamReader.ReadToEnd();

                                    // Form and MessageBox updates are marshalled to the UI thread,
                                    // since this callback runs on a pool thread.
                                    this.BeginInvoke(new ThreadStart(
                                    delegate()
                                    {
                                        // Replies are compared exactly, so a known code with a
                                        // trailing newline falls through to the success branch.
                                        if (responseData == "TOO_MANY_USES")
                                        {
                                            MessageBox.Show(
                                                "The key you entered has been activated too many times",
                                                "Activations expired",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);

                                            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                                            this.Close();
                                        }
                                        else if (responseData == "KEY_INVALID" || string.IsNullOrEmpty(responseData))
                                        {
                                            // bring enter key panel to front
                                            mEnterKeyPanel.BringToFront();
                                            // Restoring the key panel and the button lets the user
                                            // correct the key and press OK again.
                                            mOkButton.Enabled = true;

                                            MessageBox.Show(
                                                "The key you entered is not valid.  Please ensure that the key you entered is correct and try again.",
                                                "Key invalid",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error);
                                        }
                                        else
                                        {
                                            // Any other non-empty reply is stored verbatim as the
                                            // password.
                                            Password = responseData;

                                            this.DialogResult = System.Windows.Forms.DialogResult.OK;
                                            this.Close();
                                        }
                                    }));
                                }
                            }
                            , null);
					}
					catch{}
				});
		}

		private void mCancelButton_Click(object sender, System.EventArgs e)
		{

			// Cancel pressed before OK finds no request to abort.
			if (mActivateRequest != null)
			{
				mActivateRequest.Abort();
			}

			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Close();
		}
	}
}
