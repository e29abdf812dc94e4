<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Strict//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
    <title>About</title>
</head>
<body>
    <h1>About</h1>
    <p>The week's posts of the blogs we follow, gathered from their feeds and ranked by our readers' votes.</p>
    <p><%= Html.ActionLink("Back to this week's posts", "Index", "Home") %></p>
</body>
</html>
