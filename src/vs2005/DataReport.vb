' A data report.
Public Class $safeitemname$

	Public Sub New()
	End Sub

End Class
