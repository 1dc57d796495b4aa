/*
 * Lets the player build a display name from three picked words. It requests a name list from the
 * server, or loads the DisplayNames text resource when that fails, and parses the list as XML.
 * Three random entries are shown, and the player can step through the list for each one.
 * Confirming joins the three words into UserInfo.userName, sets a flag in CryptoPlayerPrefs,
 * clears the list and runs the callback given to SelectUserName.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

[RequireComponent(typeof(UIPopUp))]
public class ToonUserName : MonoBehaviour {

  XmlNodeList nodeList;

  XmlDocument doc = new XmlDocument();
  List<string> Names = new List<string>();

  public delegate void NameCallback();
  NameCallback Callback;

  [SerializeField] UILabel name1;
  [SerializeField] UILabel name2;
  [SerializeField] UILabel name3;

  [SerializeField] UIPopUp popUp;
  int indexName1;
  int indexName2;
  int indexName3;

  #region " Name methods"
  public void SelectUserName(NameCallback callback)
  {
    Web.GetNamesSuccess += ShowNames;
    Web.GetNamesFail += FailNames;
    Web.GetToonNames();
    Callback = callback;
    UIManager.Loader(true);
  }
  void ShowNames(string s)
  {
    // Setting the events to null drops every subscriber, so each request reaches this handler
    // once.
    Web.GetNamesSuccess = null;
    Web.GetNamesFail = null;

    doc.LoadXml(s);
    // Takes the children of the first child of the first DATAPACKET element; each child's inner
    // text becomes one name.
    nodeList = doc.SelectNodes("DATAPACKET").Item(0).ChildNodes.Item(0).ChildNodes;
    int nodeLegth = nodeList.Count;
    for (int i = 0; i < nodeLegth; i++)
    {
      Names.Add(nodeList[i].InnerText);
    }
    // The int overload of Random.Range excludes its upper bound, so each index falls in
    // 0..Count-1; Names must hold at least one entry at this point.
    indexName1 = Random.Range(0, Names.Count);
    indexName2 = Random.Range(0, Names.Count);
    indexName3 = Random.Range(0, Names.Count);

    name1.text = Names[indexName1];
    name2.text = Names[indexName2];
    name3.text = Names[indexName3];

    popUp.Show(0f);
    UIManager.Loader(false);
  }

  public void UpNames1()
  {
    // Wraps around. With 5 names, index 4 steps up to 0, and in the Down methods 0 steps down to
    // 4.
    indexName1++;
    if (indexName1 == Names.Count)
      indexName1 = 0;

    name1.text = Names[indexName1];
  }

  public void DownNames1()
  {
    indexName1--;
    if (indexName1 < 0)
      indexName1 = Names.Count - 1;

    name1.text = Names[indexName1];
  }
  public void UpNames2()
  {
    indexName2++;
    if (indexName2 == Names.Count)
      indexName2 = 0;

    name2.text = Names[indexName2];
  }

  public void DownNames2()
  {
    indexName2--;
    if (indexName2 < 0)
      indexName2 = Names.Count - 1;

    name2.text = Names[indexName2];
  }
  public void UpNames3()
  {
    indexName3++;
    if (indexName3 == Names.Count)
      indexName3 = 0;

    name3.text = Names[indexName3];
  }

  public void DownNames3()
  {
    indexName3--;
    if (indexName3 < 0)
      indexName3 = Names.Count - 1;

    name3.text = Names[indexName3];
  }

  void FailNames(string error)
  {
    Web.GetNamesSuccess = null;
    Web.GetNamesFail = null;
    TextAsset text = ((TextAsset)Resources.Load("DisplayNames", typeof(TextAsset)));
    // The bundled list goes through the same parsing as a server reply.
    ShowNames(text.text);
  }

  public void OnNameSelected()
  {
    UserInfo.userName = name1.text + " " + name2.text + " " + name3.text;
    CryptoPlayerPrefs.SetInt("ToonUserName", 1);
    // ShowNames appends to Names, so clearing here keeps a later selection from holding two lists.
    Names.Clear();
    doc = new XmlDocument();
    nodeList = null;
    popUp.Hide();
    Callback();
    Callback = null;
  }
  #endregion
}
