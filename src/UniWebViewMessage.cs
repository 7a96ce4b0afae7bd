using UnityEngine;
using System.Collections.Generic;

public struct UniWebViewMessage {
  public UniWebViewMessage(string rawMessage) : this() {
    this.rawMessage = rawMessage;
    string[] composite = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
    if (composite.Length >= 2) {
      scheme = composite[0];

      string rawPM = string.Empty;
      for (int i=1; i<composite.Length; i++) {
        rawPM += composite[i];
      }

      string[] pm = rawPM.Split('?');
      path = pm[0];

      args = new Dictionary<string, string>();
      if (pm.Length > 1) {
        string[] components = pm[1].Split('&');

        foreach (string component in components) {
          string[] c = component.Split('=');

          // Pairs without '=' are dropped, and only the text between the first and second '=' is
          // kept. For example, "k=v=w" stores "v". A repeated key keeps its last value, and keys
          // are not unescaped.
          if (c.Length > 1) {
            args[c[0]] = WWW.UnEscapeURL(c[1]);
          }
        }
      }
    } else {
      Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
    }
  }

  public string rawMessage {
    get;
    private set;
  }

  public string scheme {
    get;
    private set;
  }

  public string path {
    get;
    private set;
  }

  public Dictionary<string, string> args {
    get;
    private set;
  }
}
