' A data report.
Public Class [!output SAFE_CLASS_NAME]

	Public Sub New()
	End Sub

End Class
