/*
 * Checks a version control path for changesets created since a given time, prints them as XML, and
 * can then get the latest source into a workspace. PerformOperation must run ParseArguments first,
 * because connecting, querying and getting all read the fields it fills. It then connects, queries
 * history, and sets exit code 1 when changes exist or 0 otherwise. Failures from the server are
 * wrapped in StubException with the inner message.
 */
namespace SolviRia.FinalBuilderServer.Triggers.TeamSystemStub
{
	using System;
	using System.Text;
	using System.Xml;
	using System.Net;
	using Microsoft.TeamFoundation.VersionControl.Client;
	using Microsoft.TeamFoundation.Client;

	internal class StubHelper
	{
		private string _server;
		private string _username;
		private string _password;
		private string _path;
		private bool _recursive;
		private bool _getLatest;
		private string _workspace;
		/// <summary>
		/// Decoded from args[2] with DateTime.FromBinary; it is both the query's start date and the
		/// cut-off for skipping older changesets.
		/// </summary>
		private DateTime _comparison;

		public void PerformOperation(string[] args)
		{
			ParseArguments(args);
			VersionControlServer versionControl = GetVersionControlServer();
			if (CheckForChanges(versionControl))
			{
				// Set before the get, so a failing get later overrides it with 2 in Main.
				Environment.ExitCode = 1;
				if (_getLatest)
				{
					GetLatestSource(versionControl);
				}
			}
			else
			{
				Environment.ExitCode = 0;
				Console.Out.WriteLine("No changes.");
			}
		}

		private void ParseArguments(string[] args)
		{
			// Layout is: server, path, comparison, recursive, getLatest, then a workspace only
			// when getLatest is true, then an optional username and password.
			if (args.Length < 5 || args.Length > 8)
			{
				throw new StubException("Error : Invalid Arguments. Only arguments set by the Visual Studio Team System Trigger are accepted.");
			}

			_server = StripQuotes(args[0]);
			_path = StripQuotes(args[1]);
			// Malformed numbers or booleans throw a FormatException, which Main reports as an
			// unexpected error.
			_comparison = DateTime.FromBinary(long.Parse(args[2]));
			_recursive = bool.Parse(args[3]);
			_getLatest = bool.Parse(args[4]);

			int index = 5;
			if (_getLatest)
			{
				_workspace = StripQuotes(args[index]);
				index++;
			}

			// Credentials are read only when two arguments remain; e.g. with getLatest false and 7
			// args, index 5 gives username args[5] and password args[6], while with 6 args the
			// lone extra one is ignored.
			if (index + 1 < args.Length)
			{
				_username = StripQuotes(args[index]);
				_password = StripQuotes(args[index + 1]);
			}
		}

		private string StripQuotes(string argument)
		{
			int length = argument.Length;
			// Only values longer than two characters are stripped, so "'a'" becomes "a" but a bare
			// pair of quotes stays unchanged.
			if (length > 2)
			{
				if ((argument[0] == '"' && argument[length - 1] == '"')
					|| (argument[0] == '\'' && argument[length - 1] == '\''))
				{
					return argument.Substring(1, length - 2);
				}
			}
			return argument;
		}

		private VersionControlServer GetVersionControlServer()
		{
			TeamFoundationServer tfs = new TeamFoundationServer(_server, GetCredentials());
			VersionControlServer versionControl;

			try
			{
				tfs.Authenticate();
			}
			catch (Exception ex)
			{
				throw new StubException("Failed to authenticate with server {0} : {1}", _server, ex.Message);
			}

			try
			{
				versionControl = (VersionControlServer)tfs.GetService(typeof(VersionControlServer));
			}
			catch (Exception ex)
			{
				throw new StubException("Failed to access Version Control Service of {0} : {1}", _server, ex.Message);
			}

			return versionControl;
		}

		private ICredentials GetCredentials()
		{
			// An empty or missing username falls back to the process account's default
			// credentials.
			if (!string.IsNullOrEmpty(_username))
			{
				return new NetworkCredential(_username, _password);
			}
			return CredentialCache.DefaultCredentials;
		}

		private bool CheckForChanges(VersionControlServer server)
		{
			System.Collections.IEnumerable history;
			bool hasChanges = false;

			try
			{
				// Queries from the comparison date up to latest, with no practical result limit;
				// includeChanges is true so each changeset's Changes are filled for the file list
				// below.
				history = server.QueryHistory(_path, VersionSpec.Latest, 0,
					_recursive ? RecursionType.Full : RecursionType.None,
					null, new DateVersionSpec(_comparison), VersionSpec.Latest, int.MaxValue, true, false);
			}
			catch (Exception ex)
			{
				throw new StubException("Failed to query history of version control repository : {0}", ex.Message);
			}

			XmlDocument doc = new XmlDocument();
			XmlElement changesElement = doc.CreateElement("changes");

			foreach (Changeset changeset in history)
			{
				// Changesets created before the comparison time neither set hasChanges nor appear
				// in the output.
				if (changeset.CreationDate < _comparison)
				{
					continue;
				}

				hasChanges = true;

				XmlElement changeElement = doc.CreateElement("change");
				XmlAttribute versionAttribute = doc.CreateAttribute("version");
				versionAttribute.Value = changeset.ChangesetId.ToString();
				XmlAttribute userAttribute = doc.CreateAttribute("user");
				userAttribute.Value = changeset.Committer;
				XmlElement commentElement = doc.CreateElement("comment");
				commentElement.InnerText = changeset.Comment;
				XmlElement filesElement = doc.CreateElement("files");

				foreach (Change change in changeset.Changes)
				{
					XmlElement fileElement = doc.CreateElement("file");
					XmlAttribute actionAttribute = doc.CreateAttribute("action");
					// The action attribute holds the ChangeType enum member name.
					actionAttribute.Value = Enum.GetName(typeof(ChangeType), change.ChangeType);
					fileElement.Attributes.Append(actionAttribute);
					fileElement.InnerText = change.Item.ServerItem;
					filesElement.AppendChild(fileElement);
				}

				// Each change element gets files before comment.
				changeElement.Attributes.Append(versionAttribute);
				changeElement.Attributes.Append(userAttribute);
				changeElement.AppendChild(filesElement);
				changeElement.AppendChild(commentElement);
				changesElement.AppendChild(changeElement);
				doc.AppendChild(changesElement);
			}

			StringBuilder output = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(output))
			{
				doc.WriteTo(writer);
			}
			// The whole XML document is printed to standard output before the result is returned.
			Console.Out.WriteLine(output.ToString());
			return hasChanges;
		}

		private void GetLatestSource(VersionControlServer server)
		{
			Workspace workspace;

			try
			{
				string workspaceName = _workspace;
				string workspaceOwner;
				// "name;owner" splits into workspace name and owner, e.g. "Build;svc" gives
				// "Build" and "svc"; without a semicolon the authenticated user is the owner.
				if (workspaceName.Contains(";"))
				{
					string[] parts = workspaceName.Split(';');
					workspaceName = parts[0];
					workspaceOwner = parts[1];
				}
				else
				{
					workspaceOwner = server.TeamFoundationServer.AuthenticatedUserName;
				}
				workspace = server.GetWorkspace(workspaceName, workspaceOwner);
			}
			catch (Exception ex)
			{
				throw new StubException("Failed to Get Latest Source. Could not access workspace {0} : {1}", _workspace, ex.Message);
			}

			// Uses the same path and recursion as the history query, so the get covers the items
			// that were checked.
			GetRequest request = new GetRequest(_path, _recursive ? RecursionType.Full : RecursionType.None, VersionSpec.Latest);

			try
			{
				workspace.Get(request, GetOptions.None);
			}
			catch (Exception ex)
			{
				throw new StubException("Failed to automatically Get Latest to Workspace. {0}", ex.Message);
			}
		}
	}
}
