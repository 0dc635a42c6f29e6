/*
 * Modal sign-in dialog. Sign in, which Enter also presses, refuses empty fields, then passes the
 * e-mail and password to ClientcloudAPI.login and keeps its answer before closing with OK. A
 * WebException from that call leaves the dialog open for another try. Cancel, which Escape also
 * presses, closes with DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace _telvaBex
{
    /// <summary>
    /// Signs in to the cloud service with e-mail and password. The session is read through
    /// getSession after DialogResult.OK.
    /// </summary>
    public class LoginForm : Form
    {
        /// <summary>
        /// Written only when the login call returns. Its earlier value stays when every attempt
        /// fails or the dialog is cancelled.
        /// </summary>
        private string user_session = "";

        private IContainer components = null;
        private Label emailLabel;
        private TextBox emailTextBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private Button loginButton;
        private Button cancelButton;

        public LoginForm()
        {
            InitializeComponent();
            this.Text = Plugin.WindowTitle;
        }

        public string getSession()
        {
            return user_session;
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            // Checked before any request, so an empty field never reaches the service.
            if (emailTextBox.Text == "" || passwordTextBox.Text == "")
            {
                MessageBox.Show("Error. Some fields are empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                user_session = ClientcloudAPI.login(emailTextBox.Text, passwordTextBox.Text);
            }
            catch (WebException ex)
            {
                // A refused sign-in or an unreachable service keeps the dialog open.
                MessageBox.Show(ClientcloudAPI.getErrorMessage(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.emailLabel = new System.Windows.Forms.Label();
            this.emailTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.loginButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // emailLabel
            // 
            this.emailLabel.AutoSize = true;
            this.emailLabel.Location = new System.Drawing.Point(20, 23);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Text = "E-mail";
            // 
            // emailTextBox
            // 
            this.emailTextBox.Location = new System.Drawing.Point(100, 20);
            this.emailTextBox.Name = "emailTextBox";
            this.emailTextBox.Size = new System.Drawing.Size(200, 20);
            this.emailTextBox.TabIndex = 0;
            // 
            // passwordLabel
            // 
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new System.Drawing.Point(20, 58);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Text = "Password";
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(100, 55);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(200, 20);
            this.passwordTextBox.TabIndex = 1;
            // 
            // loginButton
            // 
            this.loginButton.Location = new System.Drawing.Point(120, 95);
            this.loginButton.Name = "loginButton";
            this.loginButton.Size = new System.Drawing.Size(85, 28);
            this.loginButton.TabIndex = 2;
            this.loginButton.Text = "Sign in";
            this.loginButton.Click += new System.EventHandler(this.loginButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(215, 95);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 28);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // LoginForm
            // 
            this.AcceptButton = this.loginButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(320, 140);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.emailTextBox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
