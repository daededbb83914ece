/*
 * Base component for table-list cells whose reuse identifier defaults to the runtime class name,
 * so each subclass gets its own identifier.
 */
using UnityEngine;

namespace Tacticsoft
{
    //Base class for Table View cells. Used to enable finding cell classes without knowing their identifier
    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier
        {
            get { return GetType().Name; }
        }
    }
}
