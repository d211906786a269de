/*
 * Serializable attribute names with implicit values from User 0 to Type 4.
 */
using System;

namespace SolviRia.FinalBuilderServer.Triggers.Output
{
  [Serializable]
  public enum FileModificationItemAttribute {

    User,
    Comment,
    Version,
    Action,
    Type
  }

}
