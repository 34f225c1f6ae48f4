// Adds one report item to the project: each template that Templates.inf lists is rendered
// under the name that the user gave, in the folder that the user chose. Shared by the C# and
// the VB wizard.
function OnFinish(selProj, selObj)
{
	try
	{
		var strItemName = wizard.FindSymbol("ITEM_NAME");
		var strClassName = strItemName.split(".")[0].replace(/[^A-Za-z0-9_]/g, "_");
		wizard.AddSymbol("SAFE_CLASS_NAME", strClassName);
		wizard.AddSymbol("SAFE_NAMESPACE_NAME", selProj.Properties.Item("RootNamespace").Value);
		var strTarget = selObj.Parent.Properties.Item("FullPath").Value + "\\" + strItemName;
		var strTemplatePath = wizard.FindSymbol("TEMPLATES_PATH");
		var fso = new ActiveXObject("Scripting.FileSystemObject");
		var infFile = fso.OpenTextFile(strTemplatePath + "\\Templates.inf");
		while (!infFile.AtEndOfStream)
		{
			var strTemplate = infFile.ReadLine();
			if (strTemplate != "")
			{
				wizard.RenderTemplate(strTemplatePath + "\\" + strTemplate, strTarget, false);
				selObj.AddFromFile(strTarget);
			}
		}
		infFile.Close();
	}
	catch (e)
	{
		return e.number;
	}
}
