/*
 * Holds one dungeon's clear state and clear count in a Param object created by Initialize. State,
 * ClearCount and Reset all dereference that object, so Initialize must run first or they throw
 * NullReferenceException. A fresh Param holds zeros until Reset sets the closed state.
 */
using UnityEngine;

public class DungeonClearData {
  public class Param {
    public int          m_state;
    public int          m_clearCount;
  }

  Param m_clearParam;

  public int State {
    set {
      this.m_clearParam.m_state = value;
    }
    get {
      return this.m_clearParam.m_state;
    }
  }

  public int ClearCount {
    set {
      this.m_clearParam.m_clearCount = value;
    }
    get {
      return this.m_clearParam.m_clearCount;
    }
  }

  public void Initialize() {
    m_clearParam = new Param();
  }

  public void Reset() {
    this.State         = AppDefine.DUNGEON_STATE_CLOSE; 
    this.ClearCount    = 0;
  }
}
