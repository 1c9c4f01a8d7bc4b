/*
 * Base for sub-window components; Startup stores the shared root, and StartWnd is an overridable
 * empty hook.
 */
using UnityEngine;

namespace League2Result
{
	public class SubWnd : MonoBehaviour {
		protected Main_League2Result _root;

		public SubWnd() { }

		public virtual void Startup( Main_League2Result root ) {
			// Overrides that skip base.Startup leave _root null.
			_root = root;
		}

		public virtual void StartWnd() {
        }


		public void SetActive( bool enable ) {
			gameObject.SetActive( enable );
		}
    }


} // namespace League2Result
