/*
 * Deletes a file when a using block ends, ignoring failures.
 */
using System;
using System.IO;

namespace ZenreTix.Mail.Utils
{
	public class TemporaryFileScope : IDisposable {

		/// <summary>
		/// Creates a temporary scope to manage a file whos existence is necessary for some reason. 
		/// At the end of the scope the file is removed.
		/// If the file name is illegal, empty or denotes an illegal path, the scope is void and no file is removed.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static IDisposable GetFor (string fileName) {
			// A blank name gives null, which a C# using statement accepts, so callers can wrap the
			// call without checking.
			if (string.IsNullOrWhiteSpace (fileName))
				return null;

			// A missing file throws instead of giving an empty scope.
			if (!File.Exists (fileName))
				throw new FileNotFoundException ("Cant create temporary scope for non-existent file", fileName);

			return new TemporaryFileScope (fileName);
		}

		TemporaryFileScope (string fileName) {
			_fileName = fileName;
		}

		string _fileName;

		#region IDisposable Members

		public void Dispose () {
			if (_fileName != null) {
				try {
					File.Delete (_fileName);
				}
				catch {
					//swallow. Temporary files may be locked and not be removed.
				}
				finally {
					// The name is cleared even when deletion fails, so later Dispose calls do
					// nothing and no second delete is attempted.
					_fileName = null;
				}
			}
		}

		#endregion
	}
}
