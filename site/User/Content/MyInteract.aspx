<%@ Page Language="C#" Inherits="User_Content_MyInteract" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>我的互动</title></head>
<body>
    <h3>我的互动</h3>
</body>
</html>
