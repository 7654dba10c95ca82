/*
 * Maps string keys to values in a compressed prefix tree, where each node holds a fragment and a
 * key is the fragments joined from the root down. Nodes marked real carry a value, and the others
 * are branch points left by splits. find, delete and contains share one walk that descends by
 * matching fragments and hands the exactly matching node and its parent to a Visitor subclass,
 * which stores its answer in result. insert splits or extends nodes and counts size. searchPrefix
 * gathers values under the node covering a prefix, and complete returns the text up to that node.
 */
using System;
using System.Collections.Generic;

/*
 * <ul>
 * <li> Compact prefix tree(Radix Tree)
 * https://en.wikipedia.org/wiki/Radix_tree
 * </li>
 * </ul>
 */
public class RadixTree<T> {
  /// <summary>
  /// The root keeps an empty fragment and is never made real, because insert treats an
  /// empty-fragment node as a pass-through and merges skip a parent with an empty key.
  /// </summary>
  protected RadixTreeNode<T> root;
  protected long size;

  public RadixTree() {
    root = new RadixTreeNode<T>();
    root.setKey( string.Empty );
    size = 0;
  }

  public void visit( string key, Visitor visitor ) {
    if( root != null ) {
      visit( key, null, root, visitor );
    }
  }
  private void visit( string prefix, RadixTreeNode<T> parent, RadixTreeNode<T> node, Visitor visitor ) {
    // Example with nodes "te" → {"am", "st"}: visiting "test" passes the root, uses all of "te"
    // with "st" left, then matches child "st" exactly, so the visitor gets node "st" with parent
    // "te". A walk that ends without an exact match never calls the visitor.
    int firstMatchingIndex = node.getNumberOfMatchingCharacters( prefix );
    if( ( firstMatchingIndex == prefix.Length ) && ( firstMatchingIndex == node.getKey().Length ) ) {
      visitor.visit( prefix, parent, node );
      return;
    }

    // Descend only at the root or when this fragment is fully used and characters remain; a
    // partial match such as "tx" against "te" ends the walk.
    if( ( ( node.getKey() == string.Empty ) ||
        ( ( firstMatchingIndex < prefix.Length ) && ( firstMatchingIndex >= node.getKey().Length ) ) ) ) {
      string suffix = prefix.Substring( firstMatchingIndex );
      // Siblings start with distinct characters, so at most one child can match.
      foreach( RadixTreeNode<T> child in node.getChildern() ) {
        if( child.getKey()[0] == suffix[0] ) {
          visit( suffix, node, child, visitor );
          break;
        }
      }
    }
  }

  /// <summary>
  /// A missing key, or one that is only a branch point, returns default(T).
  /// </summary>
  public T find( string key ) {
    findVisitor v = new findVisitor();
    visit( key, v );
    return (T)v.getResult();
  }

  public bool delete( string key ) {
    deleteVisitor v = new deleteVisitor();
    visit( key, v );
    if( (bool)v.getResult() ) {
      size--;
    }
    return (bool)v.getResult();
  }

  public void insert( string key, T value ) {
    // Any exception thrown during the descent, not only the duplicate case, is rethrown as one
    // naming the key, and size is left unchanged.
    try {
      insert( key, root, value );
    } catch( Exception ) {
      throw new Exception( "Duplicate key: '" + key + "'" );
    }
    size++;
  }
  private void insert( string key, RadixTreeNode<T> node, T value ) {
    int firstMatchingIndex = node.getNumberOfMatchingCharacters( key );

    // Root, or fragment fully used with characters left: the rest goes to the child sharing its
    // first character, or becomes a new real leaf.
    if( ( node.getKey() == string.Empty ) ||
        ( firstMatchingIndex == 0 ) ||
        ( ( firstMatchingIndex < key.Length ) && ( firstMatchingIndex >= node.getKey().Length ) ) ) {
      bool hasMatchingChildern = false;
      string suffix = key.Substring( firstMatchingIndex );
      foreach( RadixTreeNode<T> child in node.getChildern() ) {
        if( child.getKey()[0] == suffix[0] ) {
          hasMatchingChildern = true;
          insert( suffix, child, value );
          break;
        }
      }

      if( !hasMatchingChildern ) {
        RadixTreeNode<T> newChild = new RadixTreeNode<T>();
        newChild.setKey( suffix );
        newChild.setReal( true );
        newChild.setValue( value );
        node.getChildern().Add( newChild );
      }
    } else if( ( firstMatchingIndex == key.Length ) && ( firstMatchingIndex == node.getKey().Length ) ) {
      if( node.isReal() ) {
        throw new Exception( "Duplicate key" );
      }
      node.setReal( true );
      node.setValue( value );
    } else if( ( firstMatchingIndex > 0 ) && ( firstMatchingIndex < node.getKey().Length ) ) {
      RadixTreeNode<T> newChild = new RadixTreeNode<T>();
      newChild.setKey( node.getKey().Substring( firstMatchingIndex ) );
      newChild.setReal( node.isReal() );
      newChild.setValue( node.getValue() );
      // The old child list moves to the new child before the node gets a fresh list, so the
      // subtree is kept under "st".
      newChild.setChildern( node.getChildern() );

      node.setKey( key.Substring( 0, firstMatchingIndex ) );
      node.setReal( false );
      node.setChildern( new List<RadixTreeNode<T>>() );
      node.getChildern().Add(newChild);

      if( firstMatchingIndex < key.Length ) {
        RadixTreeNode<T> newChil = new RadixTreeNode<T>();
        newChil.setKey( key.Substring( firstMatchingIndex ) );
        newChil.setReal( true );
        newChil.setValue( value );
        node.getChildern().Add( newChil );
      } else {
        node.setValue( value );
        node.setReal( true );
      }
    } else {
      RadixTreeNode<T> newChild = new RadixTreeNode<T>();
      newChild.setKey(node.getKey().Substring( firstMatchingIndex ) );
      newChild.setChildern( node.getChildern() );
      newChild.setReal( node.isReal() );
      newChild.setValue( node.getValue() );

      node.setKey( key );
      node.setReal( true );
      node.setValue( value );
      node.getChildern().Add( newChild );
    }
  }

  /// <summary>
  /// searchPrefix("") reaches the root and lists values from the whole tree.
  /// </summary>
  public List<T> searchPrefix( string key, int recordLimit ) {
    List<T> keys = new List<T>();
    RadixTreeNode<T> pre = searchPefix( key, root );
    if( pre != null ) {
      if( pre.isReal() ) {
        keys.Add( pre.getValue() );
      }
      getNodes( pre, keys, recordLimit );
    }
    return keys;
  }

  /// <summary>
  /// Breadth-first, so shallower nodes come before deeper ones; the count is compared with limit
  /// after each dequeued node.
  /// </summary>
  private void getNodes( RadixTreeNode<T> parent, List<T> keys, int limit ) {
    Queue<RadixTreeNode<T>> queue = new Queue<RadixTreeNode<T>>();

    foreach( RadixTreeNode<T> child in parent.getChildern() ) {
      queue.Enqueue( child );
    }

    while( queue.Count != 0 ) {
      RadixTreeNode<T> node = queue.Dequeue();
      if( node.isReal() ) {
        keys.Add( node.getValue() );
      }

      if( keys.Count == limit ) {
        break;
      }

      foreach( RadixTreeNode<T> child in node.getChildern() ) {
        queue.Enqueue( child );
      }
    }
  }

  private RadixTreeNode<T> searchPefix( string key, RadixTreeNode<T> node ) {
    RadixTreeNode<T> node_ = null;
    int firstMatchingIndex = node.getNumberOfMatchingCharacters( key );
    // Stops at the first node whose fragment the remaining key is a prefix of: with "te" →
    // {"am","st"}, key "tes" ends at "st" with "s" left.
    if( (firstMatchingIndex == key.Length) && (firstMatchingIndex <= node.getKey().Length ) ) {
      node_ = node;
    } else if( ( node.getKey() == string.Empty ) ||
        ( ( firstMatchingIndex < key.Length ) && ( firstMatchingIndex >= node.getKey().Length ) ) ) {
      string suffix = key.Substring( firstMatchingIndex );

      foreach( RadixTreeNode<T> child in node.getChildern() ) {
        if( child.getKey()[0] == suffix[0] ) {
          node_ = searchPefix( suffix, child );
          break;
        }
      }
    }
    return node_;
  }

  public bool contains( string key ) {
    containsVisitor containsVisitor = new containsVisitor();
    visit( key, containsVisitor );
    return (bool)containsVisitor.getResult();
  }

  public long getSize() {
    return size;
  }

  public string complete( string prefix ) {
    return complete( prefix, root, string.Empty );
  }
  /// <summary>
  /// Returns the text from the root to the first node whose fragment covers the rest of the prefix.
  /// With "team" and "test", complete("tes") gives "test" but complete("t") gives "te", the branch
  /// point. A prefix that leaves the tree, or an empty prefix, gives an empty string.
  /// </summary>
  private string complete( string key, RadixTreeNode<T> node, string base_str ) {
    // 先頭nchar文字目までが同じかを調べる
    int nchar;
    int key_len = key.Length;
    int node_key_len = node.getKey().Length;
    for( nchar = 0; nchar < key_len && nchar < node_key_len; nchar++ ) {
      if( key[nchar] != node.getKey()[nchar] ) break;
    }

    // nodeが key を包含している
    if( nchar == key_len && nchar <= node_key_len ) {
      return base_str + node.getKey();
    }
		
    // 完全一致 || 部分一致
    if( node_key_len == 0 || ( nchar < key_len && nchar >= node_key_len ) ) {
      string before_str = key.Substring( 0, nchar );
      string after_str = key.Substring( nchar );
			
      // 子ノードを調べる
      foreach( RadixTreeNode<T> child in node.getChildern() ) {
        if( child.getKey()[0] == after_str[0] ) {
          return complete( after_str, child, base_str + before_str );
        }
      }
    }
    return string.Empty;
  }

  // 木を構成するノード
  public class RadixTreeNode<TT> {
    private string key;
    private List<RadixTreeNode<TT>> childern;
    private bool real;
    private TT value;
		
    public RadixTreeNode() {
      key = string.Empty;
      childern = new List<RadixTreeNode<TT>>();
      real = false;
    }

    public TT getValue() {
      return value;
    }

    public void setValue( TT data ) {
      value = data;
    }

    public string getKey() {
      return key;
    }

    public void setKey( string value ) {
      key = value;
    }

    public bool isReal() {
      return real;
    }

    public void setReal( bool datanode ) {
      real = datanode;
    }

    public List<RadixTreeNode<TT>> getChildern() {
      return childern;
    }

    public void setChildern( List<RadixTreeNode<TT>> childern ) {
      this.childern = childern;
    }

    /// <summary>
    /// Counts leading characters shared with this fragment, e.g. 2 for "team" against "test", never
    /// more than either length.
    /// </summary>
    public int getNumberOfMatchingCharacters( string key ) {
      int i;
      for( i = 0; i < key.Length && i < getKey().Length; i++ ) {
        if( key[i] != getKey()[i] ) {
          break;
        }
      }
      return i;
    }

    public string tostring() {
      return key;
    }
  }

  public class Visitor {
    /// <summary>
    /// Null until a subclass sets it; each caller's cast depends on the value its visitor stores.
    /// </summary>
    public object result;

    // Callback
    public virtual void visit( string key, RadixTreeNode<T> parent, RadixTreeNode<T> node ) {
    }

    public object getResult() {
      return result;
    }
  }

  private class findVisitor : Visitor {
    public findVisitor() {
      // Starting at default(T) rather than null lets find cast the result back to a value type T
      // when no key matched.
      result = default(T);
    }

    public override void visit( string key, RadixTreeNode<T> parent, RadixTreeNode<T> node ) {
      if( node.isReal() ) {
        result = node.getValue();
      }
    }
  }

  private class deleteVisitor : Visitor {
    public deleteVisitor() {
      result = false;
    }

    /// <summary>
    /// A real node with no children is removed from its parent, and a parent other than the root
    /// left with one child and no key of its own merges with that child. A node with one child
    /// absorbs it, and one with several children only stops being a key.
    /// </summary>
    public override void visit( string key, RadixTreeNode<T> parent, RadixTreeNode<T> node ) {
      result = node.isReal();
      if( (bool)result ) {
        if( node.getChildern().Count == 0 ) {
          // Siblings differ in first character, so key equality picks out this node. The break
          // leaves straight after Remove, since continuing to enumerate a modified List throws.
          foreach( RadixTreeNode<T> child in parent.getChildern() ) {
            if( child.getKey().Equals( node.getKey() ) ) {
              parent.getChildern().Remove(child);
              break;
            }
          }
          if( ( parent.getChildern().Count == 1 ) && !parent.isReal() && ( parent.getKey() != string.Empty ) ) {
            mergeNodes( parent, parent.getChildern()[ 0 ] );
          }
        } else if( node.getChildern().Count == 1 ) {
          mergeNodes( node, node.getChildern()[ 0 ] );
        } else {
          node.setReal( false );
        }
      }
    }

    /// <summary>
    /// The parent object stays in its own parent's list and takes the child's fragment tail, flag,
    /// value and children. Deleting "te" from "te" → {"st"} leaves one real node "test".
    /// </summary>
    private void mergeNodes( RadixTreeNode<T> parent, RadixTreeNode<T> child ) {
      parent.setKey( parent.getKey() + child.getKey() );
      parent.setReal( child.isReal() );
      parent.setValue( child.getValue() );
      parent.setChildern( child.getChildern() );
    }
  }

  private class containsVisitor : Visitor {
    public containsVisitor() {
      result = false;
    }

    public override void visit(string key, RadixTreeNode<T> parent, RadixTreeNode<T> node) {
      result = node.isReal();
    }
  }
}
